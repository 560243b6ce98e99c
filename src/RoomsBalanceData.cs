/*
 * Describes one room, either copied in full from RoomsBalanceDataDeserialize or built from just a
 * location name and level. The properties have private setters, but spawnPoints is a public field
 * that any code can replace or edit.
 */
using System.Collections.Generic;

public class RoomsBalanceData
{
	public RoomsBalanceData(RoomsBalanceDataDeserialize rooms)
	{
		roomId = rooms.roomId;
		roomName = rooms.roomName;
		roomDesc = rooms.roomDesc;
		roomIcon = rooms.roomIcon;
		maxPlayers = rooms.maxPlayers;
		unlockLvl = rooms.unlockLvl;
		energyPrice = rooms.energyPrice;
		comlexity = rooms.comlexity;
		ranks = rooms.ranks;
		pointsFactorAdd = rooms.pointsFactorAdd;
		moneyFactorAdd = rooms.moneyFactorAdd;
		bonusBattlesNumber = rooms.bonusBattlesNumber;
		unlockExp = rooms.unlockExp;
		awardTickets = rooms.awardTickets;
		awardMoney = rooms.awardMoney;
		awardReal = rooms.awardReal;
		location = rooms.location;
		locationLevel = rooms.locationLevel;
		maxSquadPlayers = rooms.maxSquadPlayers;
		// Replaces the empty starting list with the source's reference, which is null whenever the
		// source's spawnPoints was never set.
		spawnPoints = rooms.spawnPoints;
	}

	/// <summary>
	/// Sets only location and locationLevel; the other properties stay null or zero, and
	/// spawnPoints keeps its empty starting list. For example, new RoomsBalanceData("x", 2) has
	/// roomId null and maxPlayers 0.
	/// </summary>
	public RoomsBalanceData(string locName, int level)
	{
		location = locName;
		locationLevel = level;
	}

	public List<SpawnsBalanceDataDeserialize> spawnPoints = new List<SpawnsBalanceDataDeserialize>();

	public string roomId { get; private set; }
	public string roomName { get; private set; }
	public string roomDesc { get; private set; }
	public string roomIcon { get; private set; }
	public int maxPlayers { get; private set; }
	public int unlockLvl { get; private set; }
	public int energyPrice { get; private set; }
	public int comlexity { get; private set; }
	public string ranks { get; private set; }
	public float pointsFactorAdd { get; private set; }
	public float moneyFactorAdd { get; private set; }
	public int bonusBattlesNumber { get; private set; }
	public int unlockExp { get; private set; }
	public int awardTickets { get; private set; }
	public int awardMoney { get; private set; }
	public int awardReal { get; private set; }
	public string location { get; private set; }
	public int locationLevel { get; private set; }
	public int maxSquadPlayers { get; private set; }
}
