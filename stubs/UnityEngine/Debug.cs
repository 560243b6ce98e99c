// Stand-in for UnityEngine.Debug, ILogger and LogType: log lines go to standard output with their level, and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        static readonly object gate = new object();
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, Format(format, args));

        static string Format(string format, object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);

        static void Write(LogType type, object message)
        {
            if (!unityLogger.logEnabled) return;
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            // Only exceptions carry a stack trace here, so logMessageReceived gets an empty trace
            // for every other entry, where Unity normally passes the caller's stack.
            string trace = message is Exception ex ? ex.StackTrace ?? "" : "";
            lock (gate)
            {
                Console.Out.WriteLine("[" + type + "] " + text);
                if (trace.Length > 0) Console.Out.WriteLine(trace);
                Console.Out.Flush();
            }
            Application.RaiseLog(text, trace, type);
        }
    }
}
