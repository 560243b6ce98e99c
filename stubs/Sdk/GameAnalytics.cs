// Stand-in for GameAnalyticsSDK.GameAnalytics and its Settings: keys are kept, events are written to the log (the GA enums are in src/GameAnalyticsSDK).
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
    public class Settings
    {
        public string GameKey { get; private set; }
        public string SecretKey { get; private set; }

        public void SetKeysExtension(string gameKey, string secretKey)
        {
            GameKey = gameKey;
            SecretKey = secretKey;
        }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static Setup.Settings SettingsGA { get; } = new Setup.Settings();

        public static bool Initialized { get; private set; }

        public static void Init()
        {
            if (string.IsNullOrEmpty(SettingsGA.GameKey) || string.IsNullOrEmpty(SettingsGA.SecretKey))
            {
                Debug.LogError("[GameAnalytics] Init without game key or secret key");
                return;
            }
            Initialized = true;
            Debug.Log("[GameAnalytics] Init");
        }

        public static void NewDesignEvent(string eventName)
        {
            if (!Initialized) { Debug.LogWarning("[GameAnalytics] not initialised, event dropped: " + eventName); return; }
            Debug.Log("[GameAnalytics] design event " + eventName);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            Debug.Log("[GameAnalytics] custom dimension 01 = " + customDimension);
        }
    }
}
