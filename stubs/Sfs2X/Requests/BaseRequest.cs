// Stand-in for the Sfs2X request base class: a request SmartFox.Send turns into one message of the wire protocol.
using Newtonsoft.Json.Linq;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal abstract JObject ToMessage(SmartFox sfs);
    }
}
