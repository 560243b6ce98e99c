// Stand-in for Sfs2X.Core.SFSEvent: the event type names SmartFox raises.
using System.Collections;

namespace Sfs2X.Core
{
    public class SFSEvent : BaseEvent
    {
        /// <summary>
        /// Only these eight names; Sfs2X defines many more, such as publicMessage.
        /// </summary>
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PING_PONG = "pingPong";

        public SFSEvent(string type, IDictionary args = null) : base(type, args)
        {
        }
    }
}
