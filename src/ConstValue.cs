/// <summary>
/// Declares a two-value color enum and five achievement ID string constants.
/// </summary>
public enum testColor
{
    blue, red
}

public static class googledata
{

	/// <summary>
	/// As const fields, these values are compiled into each referencing assembly.
	/// </summary>
	public const string achievement_achievement_5 = "ACHIEVEMENT_ID_5";
	public const string achievement_achievement_1 = "ACHIEVEMENT_ID_1";
	public const string achievement_achievement_2 = "ACHIEVEMENT_ID_2";
	public const string achievement_achievement_3 = "ACHIEVEMENT_ID_3";
	public const string achievement_achievement_4 = "ACHIEVEMENT_ID_4";
}
