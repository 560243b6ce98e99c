// Stand-in for the Google Play plug-in: sign-in answers "not signed in"; the Java-bridge types that src/Com/Google/... names hold nothing.
using System;
using UnityEngine;

public static class GooglePlayServices
{
    /// <summary>There are no Google Play services here: the callback is told that the player is not signed in.</summary>
    public static void Authenticate(Action<bool> onResult)
    {
        Debug.Log("[GooglePlay] Authenticate: not signed in");
        onResult?.Invoke(false);
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class GoogleApiClient { }

    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
