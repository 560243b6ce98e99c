// Stand-in for Sfs2X.Util.ConfigData: where SmartFox.Connect goes (host, port) and the default login zone.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
        public string Zone = string.Empty;
    }
}
