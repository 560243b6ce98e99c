// Stand-in for Sfs2X.Logging.LogLevel: the levels SmartFox.AddLogListener listens to.
namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG = 100,
        INFO = 200,
        WARN = 300,
        ERROR = 400,
    }
}
