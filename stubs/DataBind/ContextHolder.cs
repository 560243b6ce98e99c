// Stand-in for Slash.Unity.DataBind.Core.Presentation.ContextHolder: the component that holds a GameObject's data context, created from ContextType when the scene gives none.
using System;
using UnityEngine;

namespace Slash.Unity.DataBind.Core.Presentation
{
    public class ContextHolder : MonoBehaviour
    {
        object context;
        Type contextType;

        /// <summary>Whether a context of ContextType is created when none was set (as the scene's setting does).</summary>
        public bool CreateContext = true;

        public Type ContextType
        {
            get => contextType;
            set => contextType = value;
        }

        public object Context
        {
            get
            {
                if (context == null && CreateContext && contextType != null && !contextType.IsAbstract)
                    context = Activator.CreateInstance(contextType);
                return context;
            }
            set
            {
                context = value;
                if (value != null) contextType = value.GetType();
            }
        }

        /// <summary>Sets the context; <paramref name="path"/> (where it sits in a parent context) is not used by the stand-in.</summary>
        public void SetContext(object context, string path = null) => Context = context;
    }
}
