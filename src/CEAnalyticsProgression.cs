/// <summary>
/// Custom event with a GameAnalytics progression status, up to three progression names and a value.
/// </summary>
public class CEAnalyticsProgression : CustomEvent
{
	public GameAnalyticsSDK.GAProgressionStatus progressionStatus;
	public string progression01;
	public string progression02;
	public string progression03;
	public int value;
}
