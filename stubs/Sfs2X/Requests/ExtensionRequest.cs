// Stand-in for Sfs2X.Requests.ExtensionRequest: an extension command with its parameters, to a room or the zone.
using Newtonsoft.Json.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace Sfs2X.Requests
{
    public class ExtensionRequest : BaseRequest
    {
        private readonly string _cmd;
        private readonly ISFSObject _params;
        private readonly Room _room;

        /// <summary>
        /// Sfs2X also offers a command-only overload and one with a UDP flag.
        /// </summary>
        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
        {
            _cmd = extCmd;
            _params = parameters;
            _room = room;
        }

        internal override JObject ToMessage(SmartFox sfs) => new JObject
        {
            ["op"] = "ext",
            ["cmd"] = _cmd,
            ["room"] = _room?.Id ?? -1,
            ["params"] = SFSCodec.ObjectToTyped(_params),
        };
    }
}
