// Stand-in for Facebook.Unity (FB): Init succeeds at once and calls back; app events are written to the log.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The SDK initialises and calls onInitComplete; onHideUnity is called only when the game is hidden, which never happens here.</summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Debug.Log("[FB] Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            if (!IsInitialized) { Debug.LogError("[FB] ActivateApp before Init"); return; }
            Debug.Log("[FB] ActivateApp");
        }

        public static void LogAppEvent(string logEvent)
        {
            if (!IsInitialized) { Debug.LogError("[FB] LogAppEvent before Init: " + logEvent); return; }
            Debug.Log("[FB] LogAppEvent " + logEvent);
        }
    }
}
