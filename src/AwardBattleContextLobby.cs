/*
 * Holds a battle's results for data-bound views: the win state, the player's combat statistics and
 * several awards. Each public property only gets and sets the Value of its own private Property
 * field, which the data-binding library uses to tell bound views that a value changed. No value is
 * derived from another here, so callers may set them in any order.
 */
using Slash.Unity.DataBind.Core.Data;

public class AwardBattleContextLobby : Context
{
	/// <summary>
	/// The fields are readonly so the Property objects that views bind to are never replaced; only
	/// their Value changes.
	/// </summary>
	readonly Property<bool> isWinProperty = new Property<bool>();
	readonly Property<string> isWinTitleProperty = new Property<string>();
	/// <summary>
	/// Counts, accuracy and most awards are stored as strings, so any number formatting must be
	/// done before assigning, and views show the text exactly as given.
	/// </summary>
	readonly Property<string> myKillsCountProperty = new Property<string>();
	readonly Property<string> myShotsCountProperty = new Property<string>();
	readonly Property<string> myAccuracityProperty = new Property<string>();
	readonly Property<string> myHeadShotsCountProperty = new Property<string>();
	readonly Property<string> myDeathCountProperty = new Property<string>();
	/// <summary>
	/// Apart from the bool win flag, the point award is the only non-string value here, so it
	/// reaches bindings as a number rather than as text.
	/// </summary>
	readonly Property<float> myPointAwardProperty = new Property<float>();
	readonly Property<string> myPointTitleProperty = new Property<string>();
	readonly Property<string> myMoneyAwardProperty = new Property<string>();
	readonly Property<string> myRealAwardProperty = new Property<string>();
	readonly Property<string> myEnergyAwardProperty = new Property<string>();

	public bool IsWin
	{
		get { return this.isWinProperty.Value; }
		set { this.isWinProperty.Value = value; }
	}

	public string IsWinTitle
	{
		get { return this.isWinTitleProperty.Value; }
		set { this.isWinTitleProperty.Value = value; }
	}

	public string MyKillsCount
	{
		get { return this.myKillsCountProperty.Value; }
		set { this.myKillsCountProperty.Value = value; }
	}

	public string MyShotsCount
	{
		get { return this.myShotsCountProperty.Value; }
		set { this.myShotsCountProperty.Value = value; }
	}

	public string MyAccuracity
	{
		get { return this.myAccuracityProperty.Value; }
		set { this.myAccuracityProperty.Value = value; }
	}

	public string MyHeadShotsCount
	{
		get { return this.myHeadShotsCountProperty.Value; }
		set { this.myHeadShotsCountProperty.Value = value; }
	}

	public string MyDeathCount
	{
		get { return this.myDeathCountProperty.Value; }
		set { this.myDeathCountProperty.Value = value; }
	}

	public float MyPointAward
	{
		get { return this.myPointAwardProperty.Value; }
		set { this.myPointAwardProperty.Value = value; }
	}

	public string MyPointTitle
	{
		get { return this.myPointTitleProperty.Value; }
		set { this.myPointTitleProperty.Value = value; }
	}

	public string MyMoneyAward
	{
		get { return this.myMoneyAwardProperty.Value; }
		set { this.myMoneyAwardProperty.Value = value; }
	}

	public string MyRealAward
	{
		get { return this.myRealAwardProperty.Value; }
		set { this.myRealAwardProperty.Value = value; }
	}

	public string MyEnergyAward
	{
		get { return this.myEnergyAwardProperty.Value; }
		set { this.myEnergyAwardProperty.Value = value; }
	}
}
