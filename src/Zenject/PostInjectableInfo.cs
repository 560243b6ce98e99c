/*
 * Read-only pairing of a reflected method with a list of InjectableInfo entries, both stored
 * exactly as passed to the constructor, without copying.
 */
using System.Reflection;
using System.Collections.Generic;

namespace Zenject
{
    public class PostInjectableInfo
    {
        readonly MethodInfo _methodInfo;
        readonly List<InjectableInfo> _injectableInfo;

        public PostInjectableInfo(
            MethodInfo methodInfo,
            List<InjectableInfo> injectableInfo)
        {
            _methodInfo = methodInfo;
            _injectableInfo = injectableInfo;
        }

        public MethodInfo MethodInfo
        {
            get
            {
                return _methodInfo;
            }
        }

        /// <summary>
        /// The list is returned typed as IEnumerable, so callers cannot add to it without a cast,
        /// but the same list object stays shared with whoever built this instance.
        /// </summary>
        public IEnumerable<InjectableInfo> InjectableInfo
        {
            get
            {
                return _injectableInfo;
            }
        }
    }
}
