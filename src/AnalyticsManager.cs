using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Hands the analytics custom events to GameAnalytics: CEAnalytics as design events,
/// CEAnalyticsResources, CEAnalyticsProgression and CEAnalyticsBusiness as the GameAnalytics events
/// whose fields they carry. Once the social data is known (InitComplete) a mobile player also gets
/// AppsFlyer tracking through AppsFlyerAnalyticsManager. Like that sibling, the static delegate keeps
/// this instance receiving events until Dispose.
/// </summary>
public class AnalyticsManager : IAnalyticsManager
{
    private ISocialGateway _socialGateway;
    private AppsFlyerAnalyticsManager _appsFlyerAnalyticsManager;

    public AnalyticsManager(ISocialGateway socialGateway)
    {
        _socialGateway = socialGateway;
        CustomEventDelegate.ActionCustomEvent += OnCustomEvent;
    }

    public void Dispose()
    {
        CustomEventDelegate.ActionCustomEvent -= OnCustomEvent;
        if (_appsFlyerAnalyticsManager != null)
        {
            _appsFlyerAnalyticsManager.Dispose();
            _appsFlyerAnalyticsManager = null;
        }
    }

    /// <summary>
    /// Called again whenever new social data arrives; AppsFlyer is started once, for android and
    /// ios only.
    /// </summary>
    public void InitComplete(ISocialGateway sGateway)
    {
        _socialGateway = sGateway;
        PlatformSocial platform = _socialGateway.GetPlatform();
        Debug.Log("AnalyticsManager InitComplete platform = " + platform);

        if (_appsFlyerAnalyticsManager == null && (platform == PlatformSocial.android || platform == PlatformSocial.ios))
        {
            _appsFlyerAnalyticsManager = new AppsFlyerAnalyticsManager();
        }
    }

    private void OnCustomEvent(CustomEvent cEvent)
    {
        if (cEvent is CEAnalytics)
        {
            var evt = (CEAnalytics)cEvent;
            if (evt.IsHasEventValue)
            {
                GameAnalytics.NewDesignEvent(evt.GetEventForGA(), evt.EventValue);
            }
            else
            {
                GameAnalytics.NewDesignEvent(evt.GetEventForGA());
            }
        }
        else if (cEvent is CEAnalyticsResources)
        {
            var evt = (CEAnalyticsResources)cEvent;
            GameAnalytics.NewResourceEvent(evt.flowType, evt.resourceCurrency.ToString(), evt.amount, evt.itemType.ToString(), evt.itemId);
        }
        else if (cEvent is CEAnalyticsProgression)
        {
            var evt = (CEAnalyticsProgression)cEvent;
            GameAnalytics.NewProgressionEvent(evt.progressionStatus, evt.progression01, evt.progression02, evt.progression03, evt.value);
        }
        else if (cEvent is CEAnalyticsBusiness)
        {
            var evt = (CEAnalyticsBusiness)cEvent;
            GameAnalytics.NewBusinessEvent(evt.currency, evt.amount, evt.itemType.ToString(), evt.itemId, evt.cartType);
        }
    }
}
