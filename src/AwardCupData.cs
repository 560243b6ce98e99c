/*
 * Holds the money, gold and ticket amounts tied to one AwardId.
 */
using UnityEngine;

public class AwardCupData {

	public AwardId id;
	public int valueMoney;
	public int valueGold;
	public int valueTickects;

}
