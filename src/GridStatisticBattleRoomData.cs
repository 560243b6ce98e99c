/*
 * Holds one player's row for the battle statistics lists as data-bound properties: color, avatar,
 * rank icon and level, name, clan, weapon, place, points, kill and death counts, an ID and killer,
 * assist and repeat flags. Integer counts are kept apart from their display strings, and
 * SetKillDeath builds the kills/deaths text from the integers, so it must be called after those
 * change for the text to update. ClanBattleContext matches IDPlayerInBattle to set
 * IsKillerPlayerInBattle.
 */
using JetBrains.Annotations;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class GridStatisticBattleRoomData : Context {		
	private readonly Property<Color> colorPlayerInBattleProperty = new Property<Color>();
	private readonly Property<bool> repeatYesPlayerInBattleProperty = new Property<bool>();	
	private readonly Property<bool> isAssistanceKillerProperty = new Property<bool>();
	private readonly Property<bool> isKillerPlayerInBattleProperty = new Property<bool>();
	private readonly Property<Sprite> playerRankIconProperty = new Property<Sprite>();
	private readonly Property<Sprite> avatarPlayerInBattleProperty = new Property<Sprite>();
	private readonly Property<string> namePlayerInBattleProperty = new Property<string>();
	/// <summary>
	/// The points text and the integer points below are separate properties; nothing shown converts
	/// one into the other, so both must be set.
	/// </summary>
	private readonly Property<string> pointsPlayerInBattleProperty = new Property<string>();
	private readonly Property<int> intpointsPlayerInBattleProperty = new Property<int>();
	/// <summary>
	/// Kill and death integers feed SetKillDeath and are not shown as text on their own.
	/// </summary>
	private readonly Property<int> intkillsPlayerInBattleProperty = new Property<int>();
	private readonly Property<int> intdeathPlayerInBattleProperty = new Property<int>();
	/// <summary>
	/// ShowMyKiller in ClanBattleContext compares this ID with the killer's ID.
	/// </summary>
	private readonly Property<int> idPlayerInBattleProperty = new Property<int>();
	private readonly Property<string> weaponPlayerInBattleProperty = new Property<string>();
	private readonly Property<string> killDeathPlayerInBattleProperty = new Property<string>();	
	private readonly Property<string> clanPlayerInBattleProperty = new Property<string>();
	private readonly Property<string> rankLevelProperty = new Property<string>();
	private readonly Property<string> placeProperty = new Property<string>();

	public Color ColorPlayerInBattle
	{
		get { return colorPlayerInBattleProperty.Value; }
		set { colorPlayerInBattleProperty.Value = value; }
	}

	public bool RepeatYesPlayerInBattle
	{
		get { return repeatYesPlayerInBattleProperty.Value; }
		set { repeatYesPlayerInBattleProperty.Value = value; }
	}

	public bool IsAssistanceKiller
	{
		get { return isAssistanceKillerProperty.Value; }
		set { isAssistanceKillerProperty.Value = value; }
	}

	/// <summary>
	/// Written by ClanBattleContext, which clears it on every red entry before marking the matching
	/// one.
	/// </summary>
	public bool IsKillerPlayerInBattle
	{
		get { return isKillerPlayerInBattleProperty.Value; }
		set { isKillerPlayerInBattleProperty.Value = value; }
	}

	public Sprite PlayerRankIcon
	{
		get { return playerRankIconProperty.Value; }
		set { playerRankIconProperty.Value = value; }
	}

	public Sprite AvatarPlayerInBattle
	{
		get { return avatarPlayerInBattleProperty.Value; }
		set { avatarPlayerInBattleProperty.Value = value; }
	}

	public string ClanPlayerInBattle
	{
		get { return clanPlayerInBattleProperty.Value; }
		set { clanPlayerInBattleProperty.Value = value; }
	}

	public string NamePlayerInBattle
	{
		get { return namePlayerInBattleProperty.Value; }
		set { namePlayerInBattleProperty.Value = value; }
	}

	public string PointsPlayerInBattle
	{
		get { return pointsPlayerInBattleProperty.Value; }
		set { pointsPlayerInBattleProperty.Value = value; }
	}

	public int IntPointsPlayerInBattle
	{
		get { return intpointsPlayerInBattleProperty.Value; }
		set { intpointsPlayerInBattleProperty.Value = value; }
	}

	public int IntKillsPlayerInBattle
	{
		get { return intkillsPlayerInBattleProperty.Value; }
		set { intkillsPlayerInBattleProperty.Value = value; }
	}


	public int IntDeathPlayerInBattle
	{
		get { return intdeathPlayerInBattleProperty.Value; }
		set { intdeathPlayerInBattleProperty.Value = value; }
	}

	public int IDPlayerInBattle
	{
		get { return idPlayerInBattleProperty.Value; }
		set { idPlayerInBattleProperty.Value = value; }
	}


	public string WeaponPlayerInBattle
	{
		get { return weaponPlayerInBattleProperty.Value; }
		set { weaponPlayerInBattleProperty.Value = value; }
	}


	/// <summary>
	/// Holds the text built by SetKillDeath; assigning it directly is overwritten on the next
	/// SetKillDeath call.
	/// </summary>
	public string KillDeathPlayerInBattle
	{
		get { return killDeathPlayerInBattleProperty.Value; }
		set { killDeathPlayerInBattleProperty.Value = value; }
	}



    public string RankLevel
    {
        get { return rankLevelProperty.Value; }
        set { rankLevelProperty.Value = value; }
    }

	public string Place
	{
		get { return placeProperty.Value; }
		set { placeProperty.Value = value; }
	}

    public void SetKillDeath ()
    {
        // With 7 kills and 3 deaths the text becomes "7 / 3".
        KillDeathPlayerInBattle = string.Format("{0} / {1}",IntKillsPlayerInBattle,IntDeathPlayerInBattle);
    }
    
}
