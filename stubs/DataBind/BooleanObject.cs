// Stand-in for Slash.Unity.DataBind.Foundation.Providers.Objects.BooleanObject: a component providing one bool to bindings.
using UnityEngine;

namespace Slash.Unity.DataBind.Foundation.Providers.Objects
{
    public class BooleanObject : MonoBehaviour
    {
        public bool Boolean { get; set; }
    }
}
