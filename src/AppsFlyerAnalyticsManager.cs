/*
 * Forwards game analytics events to the AppsFlyer SDK. Creating an instance subscribes it to the
 * static AFEventDelegate and CustomEventDelegate broadcasts, then configures and starts the SDK.
 * From then on each raised event passes through OnAFEvent or OnCustomEvent, which match the event
 * type and send one rich event. Dispose must be called to unsubscribe, because the static
 * delegates otherwise keep the instance reachable and still handling events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameAnalyticsSDK;

public class AppsFlyerAnalyticsManager : IDisposable
{
    private const string GAME_ID = "YOUR_APP_ID";

    public AppsFlyerAnalyticsManager()
    {
        AFEventDelegate.ActionEvent += OnAFEvent;
        CustomEventDelegate.ActionCustomEvent += OnCustomEvent;
        // The key, debug flag and app id are set before init is called.
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setIsDebug(true);
        AppsFlyer.setAppID(GAME_ID);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
    }

    public void Dispose()
    {
        AFEventDelegate.ActionEvent -= OnAFEvent;
        CustomEventDelegate.ActionCustomEvent -= OnCustomEvent;
    }

    private void OnAFEvent(AFEvent eventData)
    {
        if (eventData is AFEventTutorialComplete)
        {
            AFEventTutorialComplete evt = (AFEventTutorialComplete)eventData;
            // Tutorial completion is sent under a fixed event name with no parameters.
            AppsFlyer.trackRichEvent("af_tutorial_completion", new Dictionary<string, string>());
        }
    }

    private void OnCustomEvent(CustomEvent cEvent)
    {
        if (cEvent is CEAnalytics)
        {
            CEAnalytics evt = (CEAnalytics)cEvent;
            string key = string.Empty;
            object tmpValue = null;
            foreach (string keyTmp in evt.Parameters.Keys)
            {
                key = keyTmp;
                evt.Parameters.TryGetValue(key, out tmpValue);
            }

            // The event name comes from the event object itself, and no parameters are attached.
            AppsFlyer.trackRichEvent(evt.GetEventForAF(), new Dictionary<string, string>());
        }
        if (cEvent is CEAnalyticsBusiness)
        {
            CEAnalyticsBusiness evt = (CEAnalyticsBusiness)cEvent;
            Debug.LogFormat("send AF Busines Event cartType = {0}; itemType = {1}; itemId = {2}; amount = {3}, currency = {4}", evt.cartType, evt.itemType, evt.itemId, evt.amount, evt.currency);
             // The purchase is sent with cart, item id, item type, amount and currency as string
             // values; item type and amount are converted with ToString.
             AppsFlyer.trackRichEvent("af_purchase", new Dictionary<string, string>(){
                {"af_content", evt.cartType},
                {"af_content_id", evt.itemId},
                {"af_content_type", evt.itemType.ToString()},
                {"af_revenue", evt.amount.ToString()},
                {"af_currency", evt.currency}
                       }
                );
        }
    }
}
