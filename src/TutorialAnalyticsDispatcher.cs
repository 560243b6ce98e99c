/*
 * Forwards tutorial analytics events raised through the global custom-event delegate to the
 * network provider's tutorial step tracking, and stays subscribed from construction until Dispose.
 */
using System;

public class TutorialAnalyticsDispatcher : System.IDisposable
{
	private ISocialGateway _socialGateway;

	public TutorialAnalyticsDispatcher(ISocialGateway socialGateway)
	{
		CustomEventDelegate.ActionCustomEvent += CustomEvent;
	}

	private void CustomEvent(CustomEvent cEvent)
	{

		// Only CEAnalytics events named Tutorial_v4 are forwarded; all others are ignored.
		if(cEvent as CEAnalytics is CEAnalytics)
		{
			var analyticsEvent = (CEAnalytics)cEvent;

			if(analyticsEvent.EventName == AnalyticsEventName.Tutorial_v4)
			{
				GameEnvironment.Instance.NetProvider.TrackTutorialStep(analyticsEvent.GetEventForGA());
			}
		}
	}

	public void Dispose()
	{
		CustomEventDelegate.ActionCustomEvent -= CustomEvent;
	}
}
