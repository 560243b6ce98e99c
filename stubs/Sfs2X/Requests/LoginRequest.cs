// Stand-in for Sfs2X.Requests.LoginRequest: log in to a zone (the ConfigData zone when none is given).
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace Sfs2X.Requests
{
    public class LoginRequest : BaseRequest
    {
        private readonly string _user, _pass, _zone;
        private readonly ISFSObject _params;

        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            _user = userName;
            _pass = password;
            _zone = zoneName;
            _params = parameters;
        }

        public LoginRequest(string userName, string password) : this(userName, password, null, null)
        {
        }

        /// <summary>
        /// The password goes unhashed; Sfs2X hashes it with the session token.
        /// </summary>
        internal override JObject ToMessage(SmartFox sfs) => new JObject
        {
            ["op"] = "login",
            ["user"] = _user ?? string.Empty,
            ["pass"] = _pass ?? string.Empty,
            ["zone"] = string.IsNullOrEmpty(_zone) ? sfs.Config?.Zone ?? string.Empty : _zone,
            ["params"] = SFSCodec.ObjectToTyped(_params),
        };
    }
}
