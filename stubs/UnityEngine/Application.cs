// Stand-in for UnityEngine.Application and RuntimePlatform: a headless desktop player; Quit ends EngineLoop.Run, OpenURL/ExternalEval are logged.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>The player the host (or a test) runs as: a Linux desktop player unless set to a mobile one.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { Debug.Log("[Engine] Application.Quit"); EngineLoop.RequestQuit(); }
        public static void CancelQuit() => EngineLoop.CancelQuit();
        public static void OpenURL(string url) => Debug.Log("[Engine] Application.OpenURL " + url);
        public static void ExternalEval(string script) => Debug.Log("[Engine] Application.ExternalEval " + script);

        [System.ThreadStatic] static bool inHandler;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            // As in the player, only the main thread's (the frames') messages reach this event.
            if (handler == null || inHandler || !EngineLoop.OnMainThread) return;
            inHandler = true;
            try { handler(condition, stackTrace, type); }
            catch (System.Exception e) { System.Console.Out.WriteLine("[Exception] in logMessageReceived: " + e.Message); }
            finally { inHandler = false; }
        }
    }
}
