/*
 * Static event hub in which OnEvent hands each event to every handler attached to
 * ActionCustomEvent.
 */
using System;

public static class CustomEventDelegate
{
	/// <summary>
	/// Starts as an empty delegate so OnEvent can invoke it without a null check while handlers are
	/// only added or removed with += and -=.
	/// </summary>
	public static Action<CustomEvent> ActionCustomEvent = delegate
	{
	};

	public static void OnEvent(CustomEvent cEvent)
	{
		ActionCustomEvent(cEvent);
	}
}
