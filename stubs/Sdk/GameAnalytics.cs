// Stand-in for GameAnalyticsSDK.GameAnalytics and its Settings: keys are kept, events are written to the log (the GA enums are in src/GameAnalyticsSDK).
using System.Linq;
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
            // The event only goes to the Unity log, where the GameAnalytics SDK would queue it and
            // send it to its servers.
            Debug.Log("[GameAnalytics] design event " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            if (!Initialized) { Debug.LogWarning("[GameAnalytics] not initialised, event dropped: " + eventName); return; }
            Debug.Log("[GameAnalytics] design event " + eventName + " = " + eventValue);
        }

        // The GA enums (GAResourceFlowType, GAProgressionStatus) are declared in src/, which this library cannot see, so they come in as System.Enum.
        public static void NewResourceEvent(System.Enum flowType, string currency, float amount, string itemType, string itemId)
        {
            if (!Initialized) { Debug.LogWarning("[GameAnalytics] not initialised, resource event dropped: " + itemId); return; }
            Debug.Log("[GameAnalytics] resource event " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
        }

        public static void NewProgressionEvent(System.Enum progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            if (!Initialized) { Debug.LogWarning("[GameAnalytics] not initialised, progression event dropped: " + progression01); return; }
            Debug.Log("[GameAnalytics] progression event " + progressionStatus + " " + string.Join(":", new[] { progression01, progression02, progression03 }.Where(p => !string.IsNullOrEmpty(p))) + " = " + score);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            if (!Initialized) { Debug.LogWarning("[GameAnalytics] not initialised, business event dropped: " + itemId); return; }
            Debug.Log("[GameAnalytics] business event " + amount + " " + currency + " " + itemType + ":" + itemId + " cart " + cartType);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            // The value is only logged and not kept, while the GameAnalytics SDK attaches the set
            // custom dimension to the events that follow.
            Debug.Log("[GameAnalytics] custom dimension 01 = " + customDimension);
        }
    }
}
