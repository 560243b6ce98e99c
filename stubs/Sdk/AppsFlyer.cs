// Stand-in for AppsFlyer (the static Unity plug-in class): keeps the settings, writes tracked events to the log.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    private static string _devKey;
    private static string _appId;
    private static bool _isDebug;
    private static bool _started;

    public static void setAppsFlyerKey(string key) { _devKey = key; }

    public static void setIsDebug(bool shouldEnable) { _isDebug = shouldEnable; }

    public static void setAppID(string appleAppId) { _appId = appleAppId; }

    public static void init(string devKey)
    {
        _devKey = devKey;
        _started = true;
        Debug.Log("[AppsFlyer] init app " + _appId + (_isDebug ? " (debug)" : ""));
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        if (!_started) { Debug.LogWarning("[AppsFlyer] not started, event dropped: " + eventName); return; }
        var values = eventValues == null ? "" : string.Join(", ", eventValues);
        // The event only goes to the Unity log, while the AppsFlyer plug-in sends it to the
        // AppsFlyer servers.
        Debug.Log("[AppsFlyer] event " + eventName + " {" + values + "}");
    }
}
