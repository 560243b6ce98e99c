using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Lobby settings: energy, chat, unlock levels and the upgrade time boosts.
/// </summary>
public class Lobby
{
	public int energyMax;
	/// <summary>
	/// Seconds to restore one energy point.
	/// </summary>
	public int energyTimeout;
	public int energyRestoreRealPrice;
	public int chatMessageLength;
	public int chatMessagePrice;
	public int chatMessageFreeCount;
	public int dailyVisitBonusMinBattles;
	public int minLevelShowPreStart;
	public int minTicketsShowPreStart;
	public int showChatBattlesCount;
	public int showVipWarningHours;
	public int unlockLevelArmor;
	public int unlockLevelCamouflages;
	public int unlockLevelSquad;
	public int timeBoostBaseInterval;
	/// <summary>
	/// Filled only from the raw settings array after deserialization (see RoomLobbyBalanceData), so
	/// the deserialiser skips it and the list starts empty rather than null.
	/// </summary>
	[JsonIgnore]
	public List<TimeBoostValue> timeBoostValues = new List<TimeBoostValue>();
}
