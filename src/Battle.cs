using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Battle settings: health and damage scales, timings, and the price, cooldown and unlock level of
/// each ability (grenade, night vision, position change). Times are in seconds.
/// </summary>
public class Battle
{
	public float maxHp;
	public float headDamageScale;
	public float bodyDamageScale;
	public float limbDamageScale;
	public float invisibilityDuration;
	public int battleDuration;
	public int joinableDurationPartSquad;
	public int maxFrags;
	public int reviveTime;
	public int reviveTicketsPrice;
	public int newRoundVoteTime;
	public int vipMaxEnergyBattlePrice;
	public float enemyAssistanceTimeout;

	public int grenadeUnlockLevel;
	public float grenadeCooldown;
	public int grenadeFragsPrice;
	public int grenadeTicketsPrice;
	public float grenadeThrowDuration;
	public float grenadeEffectDuration;

	public int positionUnlockLevel;
	public float positionCooldown;
	public int positionFragsPrice;
	public int positionTicketsPrice;
	public float positionDuration;
	public int positionHpRegenPercent;

	public int nightVisionUnlockLevel;
	public float nightVisionCooldown;
	public int nightVisionFragsPrice;
	public int nightVisionTicketsPrice;
	public float nightVisionDuration;

	/// <summary>
	/// Zoom steps, filled only from the raw settings array after deserialization (see
	/// RoomLobbyBalanceData), so the deserialiser skips it and the list starts empty rather than null.
	/// </summary>
	[JsonIgnore]
	public List<ZoomData> zoom = new List<ZoomData>();
}
