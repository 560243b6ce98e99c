/*
 * Defines analytics event types and a static broadcast point that passes each raised event to
 * every subscribed handler.
 */
using System;

public abstract class AFEvent
{
    protected AFEvent()
    {
    }
}

public class AFEventTutorialComplete:AFEvent
{
	public AFEventTutorialComplete()
	{
	}
}

public static class AFEventDelegate 
{
    public static void OnEvent(AFEvent cEvent)
    {
        ActionEvent(cEvent);
    }

    /// <summary>
    /// Starts as an empty delegate, so raising an event with no subscribers does nothing instead of
    /// throwing.
    /// </summary>
    public static Action<AFEvent> ActionEvent = delegate { };
}
