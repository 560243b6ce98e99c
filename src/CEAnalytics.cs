using System.Collections.Generic;
using System.Text;

/// <summary>
/// Analytics design event. The event name and each parameter form one path: every parameter key
/// is a level of the path and a non-null value adds one more level below its key, for example
/// Tutorial_v4:01_GameStart or WeaponCamoBought_v1:cam_2:money_real. The value is sent only when
/// IsHasEventValue is set.
/// </summary>
public class CEAnalytics : CustomEvent
{
	public AnalyticsEventName EventName;
	public bool IsHasEventValue;
	public float EventValue;
	/// <summary>
	/// Starts empty, so receivers can walk the keys even when the sender sets no parameters.
	/// </summary>
	public Dictionary<string, object> Parameters = new Dictionary<string, object>();

	/// <summary>
	/// GameAnalytics design event id: the path joined with ':'.
	/// </summary>
	public string GetEventForGA()
	{
		return GetEventPath(':');
	}

	/// <summary>
	/// AppsFlyer event name: the same path joined with '_', since AppsFlyer gets no parameters.
	/// </summary>
	public string GetEventForAF()
	{
		return GetEventPath('_');
	}

	private string GetEventPath(char separator)
	{
		var path = new StringBuilder(EventName.ToString());
		if (Parameters != null)
		{
			foreach (var parameter in Parameters)
			{
				path.Append(separator).Append(parameter.Key);
				if (parameter.Value != null)
				{
					path.Append(separator).Append(parameter.Value);
				}
			}
		}
		return path.ToString();
	}
}
