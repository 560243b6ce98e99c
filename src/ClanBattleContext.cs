/*
 * Holds data-bound state for the battle statistics screens: blue and red player lists, two ring
 * progress values and five screen flags. GoToState clears every flag and then sets the one
 * matching the requested screen. The death and end-game screens also reset their ring to 1. The
 * two ring methods count a ring down from 1 by Time.deltaTime / timeFull on each call and set it
 * back to 1 once it drops below 0. ShowMyKiller marks red-list entries by matching
 * IDPlayerInBattle.
 */
using System;
using DG.Tweening;
using JetBrains.Annotations;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ClanBattleContext : Context {    
	private readonly Collection<GridStatisticBattleRoomData> itemsBlue =
			new Collection<GridStatisticBattleRoomData>();

	private readonly Collection<GridStatisticBattleRoomData> itemsRed =
		new Collection<GridStatisticBattleRoomData>();

	private readonly Property<float> ringTimeLeftDeathProperty = new Property<float>();
	private readonly Property<float> ringTimeLeftEndGameProperty = new Property<float>();

	private readonly Property<bool> isBattleProperty =
		new Property<bool>();

	private readonly Property<bool> isStatisticProperty =
		new Property<bool>();

	private readonly Property<bool> isDeathProperty =
		new Property<bool>();

	private readonly Property<bool> isEndGameProperty =
		new Property<bool>();

	private readonly Property<bool> isMyRepeatProperty =
		new Property<bool>();

    public Collection<GridStatisticBattleRoomData> ItemsBlue
    {
        get { return itemsBlue; }
    }

	public Collection<GridStatisticBattleRoomData> ItemsRed
	{
		get { return itemsRed; }
	}

	public float RingTimeLeftDeath
	{
		get { return ringTimeLeftDeathProperty.Value; }
		set { ringTimeLeftDeathProperty.Value = value; }
	}

	public float RingTimeLeftEndGame
	{
		get { return ringTimeLeftEndGameProperty.Value; }
		set { ringTimeLeftEndGameProperty.Value = value; }
	}

	public bool IsBattle  {
		get { return isBattleProperty.Value; }
		set { isBattleProperty.Value = value; }
	}

	public bool IsStatistic  {
		get { return isStatisticProperty.Value; }
		set { isStatisticProperty.Value = value; }
	}

	public bool IsDeath  {
		get { return isDeathProperty.Value; }
		set { isDeathProperty.Value = value; }
	}

	public bool IsEndGame  {
		get { return isEndGameProperty.Value; }
		set { isEndGameProperty.Value = value; }
	}


    public bool IsMyRepeat
    {
        get { return isMyRepeatProperty.Value; }
        set { isMyRepeatProperty.Value = value; }
    }


	public void GoToState(BattleStateType state)
	{
		// All flags are cleared first so only one screen flag is true afterwards; IsMyRepeat is
		// not set by any state here.
		IsBattle = false;
		IsStatistic = false;
		IsDeath = false;
		IsEndGame = false;
		IsMyRepeat = false;

		switch (state)
		{
            case BattleStateType.InBattlePlayerWindow:
			IsBattle = true;
			break;
			case BattleStateType.StatisticWindow:
			IsStatistic = true;
			break;
			case BattleStateType.StatisticDeathWindow:
			// The ring starts full so the countdown in SweetRingDeath begins from 1.
			RingTimeLeftDeath = 1;
			IsDeath = true;
			break;
			case BattleStateType.StatisticEndGameWindow:
			RingTimeLeftEndGame = 1;
			IsEndGame = true;
			break;

            default:
                // An unknown state throws after the flags were already cleared, leaving every flag
                // false.
                throw new ArgumentOutOfRangeException("state", state, null);
		}
	}


    public void SetVoteTimeLeft(int seconds)
    {
    }

    public void SetRespawnTimeLeft(int seconds)
    {
    }

    public void SelectMyStatistic()
    {
    }

	public void GetMyID(int myID)
	{
	}

    public void ShowMyRepeatYes(int myID)
    {
    }

	/// <summary>
	/// Clears the killer mark on every red-list entry; blue entries are not touched.
	/// </summary>
	public void FSB()
	{
		foreach (var playerBattle in ItemsRed)
		{
			playerBattle.IsKillerPlayerInBattle = false;                                               
		}
	}

	public void ShowMyKiller(int killerID)
	{

		// Each red entry is cleared and then set if its ID matches, so a previously marked killer
		// loses its mark; only the red list is searched.
		foreach (var playerBattle in ItemsRed)
		{
			playerBattle.IsKillerPlayerInBattle = false; 

			if (killerID == playerBattle.IDPlayerInBattle)
			{
				playerBattle.IsKillerPlayerInBattle = true;                                               
			}
		}
	}

    public void SweetHealthbarMob(float scale, float startHP, float endHP)
    {
        if (startHP > endHP)
        {
            startHP -= scale * Time.deltaTime;;
        }
        else
        {
            startHP = endHP;
        }
    }

    public void SweetHealthbarPlayer(float scale, float startHP, float endHP)
    {
        if (startHP > endHP)
        {
            startHP -= scale * Time.deltaTime;
        }
        else
        {
            startHP = endHP;
        }
    }

	/// <summary>
	/// With timeFull 5 and deltaTime 0.02, each call subtracts 0.004, so about 250 calls take the
	/// ring from 1 to just below 0 and the next call sets it to 1.
	/// </summary>
	public void SweetRingDeath(float timeFull)
	{
		// The value can end slightly negative for one call before it is reset; a NaN or negative
		// infinity from timeFull 0 also fails this check and resets to 1.
		if (RingTimeLeftDeath >= 0)
		{
			RingTimeLeftDeath -= Time.deltaTime / timeFull;
		}
		else
		{
			RingTimeLeftDeath = 1;
		}
	}

	/// <summary>
	/// Counts down the end-game ring the same way as SweetRingDeath, resetting to 1 after it passes
	/// below 0.
	/// </summary>
	public void SweetRingEndGame(float timeFull)
	{
		if (RingTimeLeftEndGame >= 0)
		{
			RingTimeLeftEndGame -= Time.deltaTime / timeFull;
		}
		else
		{
			RingTimeLeftEndGame = 1;
		}
	}

}
