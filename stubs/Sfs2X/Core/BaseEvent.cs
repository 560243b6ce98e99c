// Stand-in for Sfs2X.Core.BaseEvent and EventListenerDelegate: an event type with a non-generic Params table.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary args = null)
        {
            Type = type;
            Params = args ?? new Hashtable();
        }

        public string Type { get; }

        /// <summary>Event arguments by name, e.g. "cmd", "params", "room", "user", "errorMessage".</summary>
        public IDictionary Params { get; set; }

        public override string ToString() => Type;
    }
}
