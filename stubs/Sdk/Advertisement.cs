// Stand-in for UnityEngine.Advertisements (Unity Ads): initialises, but no ad is ever ready; Show reports ShowResult.Failed on the next frame.
using System;
using Stubs.Sdk;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = !string.IsNullOrEmpty(gameId);
            Debug.Log("[Ads] Initialize " + gameId);
        }

        /// <summary>
        /// Always false in this stub, unlike Unity Ads, where it turns true once an ad for the
        /// placement has loaded.
        /// </summary>
        public static bool IsReady(string placementId) => false;

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[Ads] Show " + placementId + ": no ad to show");
            var callback = options?.resultCallback;
            if (callback != null) SdkCallbacks.NextFrame(() => callback(ShowResult.Failed));
        }
    }
}
