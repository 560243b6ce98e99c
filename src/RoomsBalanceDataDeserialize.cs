/*
 * Deserialization target for one room. Unlike the list fields in the other records, spawnPoints
 * has no initializer, so it is null unless the input sets it.
 */
using System.Collections.Generic;

public class RoomsBalanceDataDeserialize
{
	public string roomId;
	public string roomName;
	public string roomDesc;
	public string roomIcon;
	public int maxPlayers;
	public int unlockLvl;
	public int energyPrice;
	public int comlexity;
	public string ranks;
	public float pointsFactorAdd;
	public float moneyFactorAdd;
	public int bonusBattlesNumber;
	public int unlockExp;
	public int awardTickets;
	public int awardMoney;
	public int awardReal;
	public string location;
	public int locationLevel;
	public int maxSquadPlayers;
	public List<SpawnsBalanceDataDeserialize> spawnPoints;
}
