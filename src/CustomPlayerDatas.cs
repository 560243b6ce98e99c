/*
 * Keeps one player's profile in memory and changes it: balances, owned weapons and armor with
 * their upgrades and paint, achievements, daily quests, map mastery, wallet purchases, VIP state,
 * chat allowance and streak timers, plus small record classes for the nested entries. A single
 * large constructor fills it. After that, the setter, credit/debit and add/increment methods each
 * change one field, or find a list entry by key with List.Find and change it in place.
 * SetTimersFromMillisToSeconds divides a fixed set of timers and every wallet timestamp by 1000.
 * IsBoughtInappLastMonth reads wallet timestamps as seconds, and SetupLastVip compares vipEndTime
 * with second-based server time, so the division has to happen first and only once. A few methods
 * read the GameEnvironment singleton for settings, server timers and the energy calculation.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Most scalar state has private setters, so it changes only through the methods below. The list
/// fields are public, and outside code can also change them directly.
/// </summary>
public class CustomPlayerDatas
{
	public string version { get; private set; }
	public long login_last { get; private set; }

	/// <summary>
	/// These are declared readonly, but the constructor replaces the initial empty lists with the
	/// lists it receives. The instance therefore holds the caller's list references, not copies.
	/// Readonly only prevents reassignment after construction.
	/// </summary>
	public readonly List<CustomPlayerDataWeapon> weapon = new List<CustomPlayerDataWeapon>();
	public readonly List<CustomPlayerDataArmor> armory = new List<CustomPlayerDataArmor>();

	/// <summary>
	/// ClearWeaponPaint looks the weapon list up by this value, so it must match the weaponId of an
	/// owned entry.
	/// </summary>
	public string weaponActive { get; private set; }

	/// <summary>
	/// CreditEnergy and SetEnergyTimeUpdate write this together with the energy amount.
	/// SetTimersFromMillisToSeconds does not divide it.
	/// </summary>
	public long resource_energyTime { get; private set; }

	public long createdAt { get; private set; }
	public string armoryActive { get; private set; }
	public long armoryUpgradeTime { get; private set; }
	public string armoryUpgrade { get; private set; }
	public string avatar { get; private set; }
	public int resource_energy { get; private set; }
	public int resource_tickets { get; private set; }
	public string name { get; private set; }
	public int resource_points { get; private set; }
	public string id { get; private set; }
	public string sid { get; private set; }
	public int resource_realBonus { get; private set; }
	public int resource_real { get; private set; }
	public int resource_money { get; private set; }
	public readonly List<CustomPlayerDataLoginDeserialize> login_social = new List<CustomPlayerDataLoginDeserialize>();
	public string banner { get; private set; }
	public string login_client { get; private set; }
	public string login_platform { get; private set; }
	public string weaponUpgrade { get; private set; }
	public long weaponUpgradeTime { get; private set; }
	public int resource_moneyBonus { get; private set; }
	public string login_device { get; private set; }
	public string weaponUpgradeTargetId { get; private set; }
	public string armoryUpgradeTargetId { get; private set; }

	/// <summary>
	/// Uniqueness by eventId is not enforced. AddAchievement appends without checking, the
	/// Find-based methods act on the first match only, and RemoveAchievement removes every match.
	/// </summary>
	public List<AchievementsDeserializeData> achievements = new List<AchievementsDeserializeData>();

	/// <summary>
	/// The constructor has no parameter for this, so a new instance starts with an empty list.
	/// Every quest method here finds its entry by comparing the quest key.
	/// </summary>
	public List<QuestDeserializeData> dailyQuests = new List<QuestDeserializeData>();
	/// <summary>
	/// This is written only by SetDailyQuestTimeout and is not converted by
	/// SetTimersFromMillisToSeconds.
	/// </summary>
	public long dailyQuestsTimeout { get; private set; }

	public string squad { get; private set; }

	public long server_time { get; private set; }

	/// <summary>
	/// IncreaseLocationBonusCount keeps one entry per map key, creating it on first use.
	/// </summary>
	public List<LocationsDeserializeData> locations = new List<LocationsDeserializeData>();

	/// <summary>
	/// DecreaseFreeChatMessages never takes this below 0, and RestoreFreeChatMessages refills it
	/// from the lobby settings.
	/// </summary>
	public int freeChatMessages { get; private set; }
	public long nextFreeChatMessagesTime { get; private set; }
	public int tutorialStep { get; private set; }

	/// <summary>
	/// When a subscription pack is applied, SetupLastVip sets this to true and vipEndTime to 0.
	/// When a fixed-length pack is applied, this becomes false and vipEndTime gets a real end time.
	/// </summary>
	public bool vipSubscription { get; private set; }
	public long vipEndTime { get; private set; }
	public string lastVipBought { get; private set; }

	public int skillRating { get; private set; }

	public int dailyWinCount { get; private set; }
	public long dailyWinCountResetTime { get; private set; }
	public bool isDailyVisitAwardActive { get; private set; }

	public bool freeNameChangeAllowed { get; private set; }

	/// <summary>
	/// SetMastering and AddMastering keep one entry per mapid when they are the only writers.
	/// </summary>
	public List<MasteringDeserializeData> mastering = new List<MasteringDeserializeData>();

	public int sequentBattleDays { get; private set; }
	public long lastBattleStartTime { get; private set; }
	public long vipStartTime { get; private set; }

	/// <summary>
	/// SetTimersFromMillisToSeconds divides each entry's timestamp in place, and
	/// IsBoughtInappLastMonth reads it afterwards as seconds.
	/// </summary>
	public List<WalletDeserializeData> wallet = new List<WalletDeserializeData>();

	public List<AvatarsDeserializeData> avatars = new List<AvatarsDeserializeData>();

	public int level { get; private set; }
	public int pointsOnLevel { get; private set; }
	public long lastLevelUpTime { get; private set; }

	/// <summary>
	/// AddUsedCamouflage keeps this free of duplicates, and AddBoughtEmblem does the same for
	/// emblemsBought. Because both lists are public, direct writes bypass that check.
	/// </summary>
	public List<string> camouflagesUsed = new List<string>();

	public List<string> unlocks = new List<string>();

	public List<string> emblemsBought = new List<string>();

	/// <summary>
	/// Only index 0 is ever read or written, so the list must hold at least one element before
	/// SetSquadToJoin or ClearSquadToJoin is called.
	/// </summary>
	public List<SquadToJoinData> squadJoinRequest = new List<SquadToJoinData>();

	/// <summary>
	/// Assigns each argument to its matching member, storing list references as given. The
	/// parameter order differs from the declaration order (login_last before armoryUpgradeTime,
	/// squadToJoin last), so callers must follow this signature. dailyQuests and dailyQuestsTimeout
	/// are not parameters and keep their defaults.
	/// </summary>
	public CustomPlayerDatas(long login_last, long armoryUpgradeTime, string version, List<CustomPlayerDataWeapon> weapon, List<CustomPlayerDataArmor> armory, string weaponActive, long resource_energyTime, long createdAt, string armoryActive, string armoryUpgrade, string avatar, int resource_energy, int resource_tickets, string name, int resource_points, string id, string sid, int resource_realBonus, int resource_real, int resource_money, List<CustomPlayerDataLoginDeserialize> login_social, string banner, string login_client, string login_platform, string weaponUpgrade, long weaponUpgradeTime, int resource_moneyBonus, string login_device, long server_time, string weaponUpgradeTargetId, string armoryUpgradeTargetId, List<AchievementsDeserializeData> achievements, string squad, int tutorialStep, List<LocationsDeserializeData> locations, List<MasteringDeserializeData> mastering, int freeChatMessages, long nextFreeChatMessagesTime, List<WalletDeserializeData> wallet, List<AvatarsDeserializeData> avatars, int skillRating, List<string> unlocks, bool vipSubscription, long vipEndTime, string lastVipBought, int dailyWinCount, long dailyWinCountResetTime, bool isDailyVisitAwardActive, bool freeNameChangeAllowed, int sequentBattleDays, long lastBattleStartTime, List<string> camouflagesUsed, long vipStartTime, List<string> emblemsBought, int level, int pointsOnLevel, long lastLevelUpTime, List<SquadToJoinData> squadToJoin)
	{
		this.login_last = login_last;
		this.armoryUpgradeTime = armoryUpgradeTime;
		this.version = version;
		this.weapon = weapon;
		this.armory = armory;
		this.weaponActive = weaponActive;
		this.resource_energyTime = resource_energyTime;
		this.createdAt = createdAt;
		this.armoryActive = armoryActive;
		this.armoryUpgrade = armoryUpgrade;
		this.avatar = avatar;
		this.resource_energy = resource_energy;
		this.resource_tickets = resource_tickets;
		this.name = name;
		this.resource_points = resource_points;
		this.id = id;
		this.sid = sid;
		this.resource_realBonus = resource_realBonus;
		this.resource_real = resource_real;
		this.resource_money = resource_money;
		this.login_social = login_social;
		this.banner = banner;
		this.login_client = login_client;
		this.login_platform = login_platform;
		this.weaponUpgrade = weaponUpgrade;
		this.weaponUpgradeTime = weaponUpgradeTime;
		this.resource_moneyBonus = resource_moneyBonus;
		this.login_device = login_device;
		this.server_time = server_time;
		this.achievements = achievements;
		this.squad = squad;
		this.weaponUpgradeTargetId = weaponUpgradeTargetId;
		this.armoryUpgradeTargetId = armoryUpgradeTargetId;
		this.tutorialStep = tutorialStep;
		this.locations = locations;
		this.mastering = mastering;
		this.freeChatMessages = freeChatMessages;
		this.nextFreeChatMessagesTime = nextFreeChatMessagesTime;
		this.wallet = wallet;
		this.avatars = avatars;
		this.skillRating = skillRating;
		this.unlocks = unlocks;
		this.vipSubscription = vipSubscription;
		this.vipEndTime = vipEndTime;
		this.lastVipBought = lastVipBought;
		this.dailyWinCount = dailyWinCount;
		this.dailyWinCountResetTime = dailyWinCountResetTime;
		this.isDailyVisitAwardActive = isDailyVisitAwardActive;
		this.freeNameChangeAllowed = freeNameChangeAllowed;
		this.sequentBattleDays = sequentBattleDays;
		this.lastBattleStartTime = lastBattleStartTime;
		this.camouflagesUsed = camouflagesUsed;
		this.vipStartTime = vipStartTime;
		this.emblemsBought = emblemsBought;
		this.level = level;
		this.pointsOnLevel = pointsOnLevel;
		this.lastLevelUpTime = lastLevelUpTime;
		// The parameter is named squadToJoin, but it fills squadJoinRequest.
		this.squadJoinRequest = squadToJoin;
	}

	/// <summary>
	/// Overwrites the first request in place instead of adding one. An empty list makes the [0]
	/// index throw ArgumentOutOfRangeException.
	/// </summary>
	public void SetSquadToJoin(string squadId, string squadName)
	{
		squadJoinRequest[0].id = squadId;
		squadJoinRequest[0].name = squadName;
	}

	/// <summary>
	/// Blanks only the stored key. The name from the last SetSquadToJoin call stays in the entry.
	/// </summary>
	public void ClearSquadToJoin()
	{
		squadJoinRequest[0].id = string.Empty;
	}

	/// <summary>
	/// Replaces the level, the points within it and the level-up time together. CreditExp then adds
	/// to the pointsOnLevel written here.
	/// </summary>
	public void SetLevel(int level, int pointsOnLevel, long timestamp)
	{
		this.level = level;
		this.pointsOnLevel = pointsOnLevel;
		this.lastLevelUpTime = timestamp;
	}

	/// <summary>
	/// Duplicate ids are skipped, so the list behaves like a set. Contains scans the whole list, so
	/// each check is linear.
	/// </summary>
	public void AddBoughtEmblem(string emblemId)
	{
		if (!emblemsBought.Contains(emblemId))
			emblemsBought.Add(emblemId);
	}

	public void AddUsedCamouflage(string camId)
	{
		if (!camouflagesUsed.Contains(camId))
			camouflagesUsed.Add(camId);
	}
	/// <summary>
	/// Divides seven timer fields and each wallet timestamp by 1000 using integer division, which
	/// truncates: 90,999 becomes 90. A second call divides again, so it must run once per loaded
	/// profile. resource_energyTime, createdAt, login_last, server_time, lastLevelUpTime and
	/// dailyQuestsTimeout stay as they were.
	/// </summary>
	public void SetTimersFromMillisToSeconds()
	{
		this.nextFreeChatMessagesTime /= 1000;
		this.dailyWinCountResetTime /= 1000;
		this.vipStartTime /= 1000;
		this.vipEndTime /= 1000;
		this.weaponUpgradeTime /= 1000;
		this.armoryUpgradeTime /= 1000;
		this.lastBattleStartTime /= 1000;
		// The wallet entries are changed on the objects themselves, so anyone else holding these
		// entries also sees the divided values.
		foreach (WalletDeserializeData wallData in this.wallet)
			wallData.timestamp /= 1000;
	}

	public void SetTutorialStep(int completeStage)
	{
		this.tutorialStep = completeStage;
	}

	/// <summary>
	/// The streak restarts at 1, not 0, and IncreaseSequentBattleDays counts up from there.
	/// </summary>
	public void ResetSequentBattleDays()
	{
		this.sequentBattleDays = 1;
	}

	public void IncreaseSequentBattleDays()
	{
		this.sequentBattleDays++;
	}

	public void SetLastStartBattleTimestamp(long timestamp)
	{
		this.lastBattleStartTime = timestamp;
	}

	public void SetPlayerName(string newName)
	{
		this.name = newName;
	}

	public void SetWeaponUpgradeTime(long time)
	{
		this.weaponUpgradeTime = time;
	}

	public void SetWeaponUpgradeTargetId(string weaponId)
	{
		this.weaponUpgradeTargetId = weaponId;
	}

	public void SetWeaponUpgrade(string upgradeId)
	{
		this.weaponUpgrade = upgradeId;
	}

	/// <summary>
	/// Returns true only when the upgrade is newly added to an owned weapon. A duplicate upgrade
	/// returns false without logging. An unknown weaponId logs an error and also returns false, so
	/// the result alone cannot tell these two cases apart.
	/// </summary>
	public bool AddWeaponUpgrade(string weaponId, string upgradeId)
	{
		bool addedUpgrade = false;
		CustomPlayerDataWeapon weaponData = this.weapon.Find((CustomPlayerDataWeapon f) => { return f.weaponId == weaponId; });
		if (weaponData != null)
		{
			if (!weaponData.upgrades.Contains(upgradeId))
			{
				weaponData.upgrades.Add(upgradeId);
				addedUpgrade = true;
			}
		}
		else
		{
			Debug.LogErrorFormat("weaponId {0} not found ", weaponId);
		}

		return addedUpgrade;
	}

	/// <summary>
	/// List.Remove drops only the first matching upgrade and does nothing if it is absent. Only an
	/// unknown weaponId is logged.
	/// </summary>
	public void RemoveWeaponUpgrade(string weaponId, string upgradeId)
	{
		CustomPlayerDataWeapon weaponData = this.weapon.Find((CustomPlayerDataWeapon f) => { return f.weaponId == weaponId; });
		if (weaponData != null)
		{
			weaponData.upgrades.Remove(upgradeId);
		}
		else
		{
			Debug.LogErrorFormat("weaponId {0} not found ", weaponId);
		}
	}

	public void SetArmoryUpgradeTime(long time)
	{
		this.armoryUpgradeTime = time;
	}

	public void SetArmoryUpgradeTargetId(string armorId)
	{
		this.armoryUpgradeTargetId = armorId;
	}

	public void SetArmorUpgrade(string armorId)
	{
		this.armoryUpgrade = armorId;
	}

	/// <summary>
	/// Follows the same contract as AddWeaponUpgrade, but matches armorId in the armory list.
	/// </summary>
	public bool AddArmorUpgrade(string armorId, string upgradeId)
	{
		bool addedUpgrade = false;
		CustomPlayerDataArmor armorData = this.armory.Find((CustomPlayerDataArmor f) => { return f.armorId == armorId; });
		if (armorData != null)
		{
			if (!armorData.upgrades.Contains(upgradeId))
			{
				armorData.upgrades.Add(upgradeId);
				addedUpgrade = true;
			}
		}
		else
		{
			Debug.LogErrorFormat("armorId {0} not found ", armorId);
		}

		return addedUpgrade;
	}

	/// <summary>
	/// Removes the first matching upgrade and does nothing if it is absent. An unknown armorId is
	/// logged.
	/// </summary>
	public void RemoveArmorUpgrade(string armorId, string upgradeId)
	{
		CustomPlayerDataArmor armorData = this.armory.Find((CustomPlayerDataArmor f) => { return f.armorId == armorId; });
		if (armorData != null)
		{
			armorData.upgrades.Remove(upgradeId);
		}
		else
		{
			Debug.LogErrorFormat("armorId {0} not found ", armorId);
		}
	}

	/// <summary>
	/// The new energy is the result of the Resources service's GetCulculateEnergy plus value, not
	/// the stored resource_energy plus value. For example, a calculation of 12 and a value of 5
	/// give 17 whatever was stored before. The method then stamps resource_energyTime with
	/// serverTime. The local timestamp exists to satisfy the ref parameter.
	/// </summary>
	public void CreditEnergy(int value, long serverTime)
	{
		long timestamp = 0;
		this.resource_energy = MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.GetCulculateEnergy(ref timestamp) + value;
		this.resource_energyTime = serverTime;
	}

	/// <summary>
	/// Subtracts from the stored value with no recalculation and no lower bound. For example, 3
	/// minus 5 leaves -2.
	/// </summary>
	public void DebitEnergy(int value)
	{
		this.resource_energy -= value;
	}

	public void SetEnergy(int energy)
	{
		this.resource_energy = energy;
	}

	/// <summary>
	/// Writes the time and the amount together, so the two never come from different updates.
	/// </summary>
	public void SetEnergyTimeUpdate(int energy, long serverTime)
	{
		this.resource_energyTime = serverTime;
		this.resource_energy = energy;
	}

	public void SetEnergyTime(long time)
	{
		this.resource_energyTime = time;
	}

	public void SetSkillRating(int skillRating)
	{
		this.skillRating = skillRating;
	}

	/// <summary>
	/// Each Debit/Credit pair below adjusts one balance by value exactly as given. Nothing checks
	/// sign or range, so a negative value reverses the direction.
	/// </summary>
	public void DebitRealBonus(int value)
	{
		this.resource_realBonus -= value;
	}

	public void CreditRealBonus(int value)
	{
		this.resource_realBonus += value;
	}

	public void DebitReal(int value)
	{
		this.resource_real -= value;
	}

	public void CreditReal(int value)
	{
		this.resource_real += value;
	}

	public void DebitMoneyBonus(int value)
	{
		this.resource_moneyBonus -= value;
	}

	public void CreditMoneyBonus(int value)
	{
		this.resource_moneyBonus += value;
	}

	public void DebitMoney(int value)
	{
		this.resource_money -= value;
	}

	public void CreditMoney(int value)
	{
		this.resource_money += value;
	}

	/// <summary>
	/// Adds value to both the running resource_points and the in-level pointsOnLevel, then raises a
	/// CEExpChange event through CustomEventDelegate. For example, 100 and 20 with a value of 15
	/// become 115 and 35. The level itself is not changed here; SetLevel does that.
	/// </summary>
	public void CreditExp(int value)
	{
		this.resource_points += value;
		this.pointsOnLevel += value;
		CustomEventDelegate.OnEvent(new CEExpChange());
	}

	public void DebitTickets(int value)
	{
		this.resource_tickets -= value;
	}

	public void CreditTickets(int value)
	{
		this.resource_tickets += value;
	}

	/// <summary>
	/// Appends a zeroed entry from EmptyWeapon only when no weapon has this weaponId, so repeated
	/// calls keep a single entry. It does not change weaponActive.
	/// </summary>
	public void AddOwnedWeapon(string idWeapon)
	{
		if (this.weapon.Find((CustomPlayerDataWeapon w) => { return w.weaponId == idWeapon; }) == null)
			this.weapon.Add(this.EmptyWeapon(idWeapon));
	}

	public void SetOwnedWeapon(string idWeapon)
	{
		this.weaponActive = idWeapon;
	}

	public void SetOwnedUpgradeWeapon(string idUpgrade)
	{
	}

	/// <summary>
	/// The arguments follow the constructor's order, so idWeapon goes in eighth as weaponId and
	/// string.Empty goes in as paint. Every counter starts at 0, and the upgrade list is a new
	/// empty list.
	/// </summary>
	private CustomPlayerDataWeapon EmptyWeapon(string idWeapon)
	{
		return new CustomPlayerDataWeapon(new List<string>(), 0, 0, 0, 0, 0, 0, idWeapon, 0, string.Empty, 0);
	}

	public void SetOwnedArmor(string idArmor)
	{
		this.armoryActive = idArmor;
	}

	/// <summary>
	/// Appends a zeroed entry from EmptyArmor only when no armor has this armorId, and leaves
	/// armoryActive unchanged.
	/// </summary>
	public void AddOwnedArmor(string idArmor)
	{
		if (this.armory.Find((CustomPlayerDataArmor a) => { return a.armorId == idArmor; }) == null)
			this.armory.Add(this.EmptyArmor(idArmor));
	}

	/// <summary>
	/// idArmor is the fourth argument (armorId). hits, paintLeft and battles start at 0, and paint
	/// starts as string.Empty.
	/// </summary>
	private CustomPlayerDataArmor EmptyArmor(string idArmor)
	{
		return new CustomPlayerDataArmor(new List<string>(), 0, 0, idArmor, string.Empty, 0);
	}

	/// <summary>
	/// Appends without looking for an existing eventId. Calling IsExistAchievement first avoids a
	/// second entry that the Find-based methods would never reach.
	/// </summary>
	public void AddAchievement(string eventId, int addValue, int addLevel)
	{
		this.achievements.Add(new AchievementsDeserializeData() { eventId = eventId, value = addValue, level = addLevel });
	}

	/// <summary>
	/// Adds count (1 by default) to the first entry with this eventId. The entry must exist: a
	/// missing one makes Find return null, and the member access throws NullReferenceException.
	/// </summary>
	public void IncrementAchievementValue(string eventId, int count = 1)
	{
		AchievementsDeserializeData achievementData = this.achievements.Find((AchievementsDeserializeData f) => { return f.eventId == eventId; });
		achievementData.value += count;
	}

	/// <summary>
	/// Keeps the larger of the stored value and count. A stored 5 with count 3 stays 5; with count
	/// 8 it becomes 8. The eventId must exist.
	/// </summary>
	public void IncreaseAchievementQuality(string eventId, int count)
	{
		AchievementsDeserializeData achievementData = this.achievements.Find((AchievementsDeserializeData f) => { return f.eventId == eventId; });
		if (count > achievementData.value)
		{
			achievementData.value = count;
		}
	}

	/// <summary>
	/// Raises the level of the first matching entry by one. A missing eventId throws, as in
	/// IncrementAchievementValue.
	/// </summary>
	public void IncrementAchievementLevel(string eventId)
	{
		AchievementsDeserializeData achievementData = this.achievements.Find((AchievementsDeserializeData f) => { return f.eventId == eventId; });
		achievementData.level++;
	}

	/// <summary>
	/// Finds the quest in dailyQuests and adds count, 1 by default. The quest must exist or the
	/// call throws NullReferenceException.
	/// </summary>
	public void IncrementQuestValue(string questId, int count = 1)
	{
		QuestDeserializeData questData = this.dailyQuests.Find((QuestDeserializeData f) => { return f.id == questId; });
		questData.value += count;
	}

	/// <summary>
	/// Uses the same keep-the-larger rule as IncreaseAchievementQuality, but on dailyQuests. An
	/// unknown quest throws.
	/// </summary>
	public void IncreaseQuestQuality(string questId, int count)
	{
		QuestDeserializeData questData = this.dailyQuests.Find((QuestDeserializeData f) => { return f.id == questId; });
		if (count > questData.value)
		{
			questData.value = count;
		}
	}

	/// <summary>
	/// Acts on the weapon whose weaponId equals weaponActive. If no owned weapon matches, Find
	/// returns null and the call throws.
	/// </summary>
	public void ClearWeaponPaint()
	{
		CustomPlayerDataWeapon weaponData = this.weapon.Find((CustomPlayerDataWeapon f) => { return f.weaponId == this.weaponActive; });
		weaponData.SetWeaponPaintD(string.Empty);
	}

	/// <summary>
	/// The paint comes first and the weapon key second. The weapon must be in the list or the call
	/// throws.
	/// </summary>
	public void SetWeaponPaint(string upaint, string uweapon)
	{
		CustomPlayerDataWeapon weaponData = this.weapon.Find((CustomPlayerDataWeapon f) => { return f.weaponId == uweapon; });
		weaponData.SetWeaponPaintD(upaint);
	}

	/// <summary>
	/// Replaces paintLeft on the named weapon with count rather than adding to it.
	/// </summary>
	public void SetCountBattleWeaponPaint(int count, string uweapon)
	{
		CustomPlayerDataWeapon weaponData = this.weapon.Find((CustomPlayerDataWeapon f) => { return f.weaponId == uweapon; });
		weaponData.SetCountBattleWeaponPaintD(count);
	}

	/// <summary>
	/// Clears paint on the armor whose armorId equals armoryActive. That armor must be in armory or
	/// the call throws.
	/// </summary>
	public void ClearArmorPaint()
	{
		CustomPlayerDataArmor armorData = this.armory.Find((CustomPlayerDataArmor f) => { return f.armorId == this.armoryActive; });
		armorData.SetArmorPaintD(string.Empty);
	}

	/// <summary>
	/// The paint comes first and the armor key second. An unknown armor throws.
	/// </summary>
	public void SetArmorPaint(string upaint, string uarmor)
	{
		CustomPlayerDataArmor armorData = this.armory.Find((CustomPlayerDataArmor f) => { return f.armorId == uarmor; });
		armorData.SetArmorPaintD(upaint);
	}

	/// <summary>
	/// Replaces paintLeft on the named armor with count.
	/// </summary>
	public void SetCountBattleArmorPaint(int count, string uarmor)
	{
		CustomPlayerDataArmor armorData = this.armory.Find((CustomPlayerDataArmor f) => { return f.armorId == uarmor; });
		armorData.SetCountBattleArmorPaintD(count);
	}

	/// <summary>
	/// Sets isAwarded and clears isActive in one step. Unlike the Increment quest methods, an
	/// unknown quest is logged and ignored instead of throwing.
	/// </summary>
	public void AwardQuest(string questId)
	{
		QuestDeserializeData quest = this.dailyQuests.Find((QuestDeserializeData f) => { return f.id == questId; });
		if (quest == null)
		{
			UnityEngine.Debug.LogErrorFormat("AwardQuest. Error: quest == null for id: {0}", questId);
			return;
		}
		quest.isAwarded = true;
		quest.isActive = false;
	}

	/// <summary>
	/// Overwrites value with eventCount instead of adding to it, so activation sets progress to
	/// exactly the given count.
	/// </summary>
	public void SetQuestActive(string questId, int eventCount)
	{
		QuestDeserializeData quest = this.dailyQuests.Find((QuestDeserializeData f) => { return f.id == questId; });
		if (quest == null)
		{
			UnityEngine.Debug.LogErrorFormat("SetQuestActive. Error: quest == null for id: {0}", questId);
			return;
		}
		quest.isActive = true;
		quest.value = eventCount;
	}

	public void SetSquad(string usid)
	{
		this.squad = usid;
	}

	public void SetSquadNone()
	{
		this.squad = string.Empty;
	}

	/// <summary>
	/// Increments the count for an existing map or adds a new entry starting at 1, which keeps one
	/// entry per map.
	/// </summary>
	public void IncreaseLocationBonusCount(string mapId)
	{
		LocationsDeserializeData location = this.locations.Find(map => map.id == mapId);
		if (location != null)
			location.count++;
		else
			this.locations.Add(new LocationsDeserializeData() { id = mapId, count = 1 });
	}

	/// <summary>
	/// The allowance stops at 0, so calls after it is used up leave it at 0.
	/// </summary>
	public void DecreaseFreeChatMessages()
	{
		if (this.freeChatMessages > 0)
			this.freeChatMessages--;
	}

	/// <summary>
	/// Refills from lobby.chatMessageFreeCount in the static settings, discarding whatever count
	/// remained.
	/// </summary>
	public void RestoreFreeChatMessages()
	{
		this.freeChatMessages = GameEnvironment.Instance.StaticData.GetSettings().lobby.chatMessageFreeCount;
	}

	/// <summary>
	/// Stores the value from GetNextServerResetTime without further conversion.
	/// </summary>
	public void ResetNextFreeChatMessagesTime()
	{
		this.nextFreeChatMessagesTime = GameEnvironment.Instance.Timers.GetNextServerResetTime();
	}

	/// <summary>
	/// Moves the deadline to the next server reset and zeroes dailyWinCount together, so both start
	/// the new period at once.
	/// </summary>
	public void ResetNextDailyWinBonus()
	{
		this.dailyWinCountResetTime = GameEnvironment.Instance.Timers.GetNextServerResetTime();
		this.dailyWinCount = 0;
	}

	public void SetFreeNameChangeAllowed(bool value) { this.freeNameChangeAllowed = value; }

	/// <summary>
	/// Returns true at the first wallet entry that is 30 or fewer whole days old relative to server
	/// time. An empty wallet returns false. Each timestamp is read as seconds after the
	/// GetBeginTicks base and multiplied by 10,000,000 ticks per second, so the wallet must already
	/// have gone through SetTimersFromMillisToSeconds.
	/// </summary>
	public bool IsBoughtInappLastMonth()
	{
		bool isBought = false;
		ITickable timers = GameEnvironment.Instance.Timers;
		DateTime serverDT = timers.GetServerDateTime();
		foreach (WalletDeserializeData wallData in this.wallet)
		{
			// TimeSpan.Days truncates, so an age of 30 days 23 hours counts as 30 and passes. A
			// timestamp later than server time gives a negative Days value and also passes.
			TimeSpan timeDiff = new TimeSpan(serverDT.Ticks - (new DateTime(timers.GetBeginTicks() + wallData.timestamp * 10000000, DateTimeKind.Utc).Ticks));
			if (timeDiff.Days <= 30)
			{
				isBought = true;
				break;
			}
		}
		return isBought;
	}

	/// <summary>
	/// Overwrites exp for this map, or creates the entry with point. The Count check only avoids
	/// calling Find on an empty list; both paths end in the same AddNewMastering call.
	/// </summary>
	public void SetMastering(int point, string location)
	{
		if (mastering.Count > 0)
		{
			var findLocation = mastering.Find(f => f.mapid == location);
			if (findLocation != null)
				findLocation.exp = point;
			else
				AddNewMastering(location, point);
		}
		else
		{
			AddNewMastering(location, point);
		}
	}

	/// <summary>
	/// Uses the same lookup as SetMastering but adds to the existing exp: 40 plus 15 gives 55. An
	/// unseen map starts at point.
	/// </summary>
	public void AddMastering(int point, string location)
	{
		if (mastering.Count > 0)
		{
			var findLocation = mastering.Find(f => f.mapid == location);
			if (findLocation != null)
				findLocation.exp += point;
			else
				AddNewMastering(location, point);
		}
		else
		{
			AddNewMastering(location, point);
		}
	}

	/// <summary>
	/// Appends without a duplicate check. SetMastering and AddMastering call it only after Find has
	/// found no entry.
	/// </summary>
	void AddNewMastering(string location, int points)
	{
		mastering.Add(new MasteringDeserializeData() { mapid = location, exp = points });
	}

	/// <summary>
	/// Returns false when the avatars list itself is null. AddAvatar has no such guard and throws
	/// on a null list.
	/// </summary>
	public bool IsAvailableAvatar(string avatarId)
	{
		bool isAvailable = avatars != null && avatars.Find((AvatarsDeserializeData ava) => { return ava.id == avatarId; }) != null;
		return isAvailable;
	}

	/// <summary>
	/// Adds an entry only when no existing entry has the same key.
	/// </summary>
	public void AddAvatar(string avatarId)
	{
		if (this.avatars.Find((AvatarsDeserializeData ava) => { return ava.id == avatarId; }) == null)
			this.avatars.Add(new AvatarsDeserializeData() { id = avatarId });
	}

	/// <summary>
	/// Sets the shown avatar without calling IsAvailableAvatar.
	/// </summary>
	public void SetupAvatar(string avatarId)
	{
		this.avatar = avatarId;
	}

	/// <summary>
	/// Applies a bought VIP pack. A subscription sets vipEndTime to 0. A fixed-length pack extends
	/// an unexpired end time or starts from now. With 7 days (604,800 s), an end of 1,000,000 and a
	/// now of 900,000 give 1,604,800, while an expired end gives 900,000 + 604,800 = 1,504,800.
	/// </summary>
	public void SetupLastVip(VipsBalanceData vipData)
	{
		ITickable timers = GameEnvironment.Instance.Timers;
		long nowServerTime = timers.GetServerTimeSeconds();
		// Converts 24 × durationDays hours to whole seconds; 30 days gives 2,592,000.
		long vipDuration = (long)new TimeSpan(24 * vipData.durationDays, 0, 0).TotalSeconds;
		long currentVipEndTime = 0;
		if (vipData.isSubscription)
			currentVipEndTime = 0;
		else
			currentVipEndTime = this.vipEndTime > nowServerTime ? this.vipEndTime + vipDuration : nowServerTime + vipDuration;
		// The subscription flag always follows the pack, so applying a fixed-length pack switches
		// it off.
		SetVipSubscriptionActive(vipData.isSubscription);
		this.lastVipBought = vipData.id;
		this.vipEndTime = currentVipEndTime;

		// The start time is stamped only when it is 0, so consecutive purchases keep the first
		// start until ResetVipTime clears it.
		if (this.vipStartTime == 0)
			this.vipStartTime = nowServerTime;
	}

	public void SetVipSubscriptionActive(bool isActive)
	{
		this.vipSubscription = isActive;
	}

	/// <summary>
	/// Zeroing vipStartTime lets the next SetupLastVip stamp a new start. vipSubscription and
	/// lastVipBought are left unchanged.
	/// </summary>
	public void ResetVipTime()
	{
		this.vipEndTime = 0;
		this.vipStartTime = 0;
	}

	public void IncrementDailyWin()
	{
		this.dailyWinCount++;
	}

	public void SetEnabledDailyVisitAwards()
	{
		this.isDailyVisitAwardActive = true;
	}

	/// <summary>
	/// Uses the Find result directly, so a missing eventId throws. GetAchievementData is the
	/// variant that logs and returns null instead.
	/// </summary>
	public int GetAchievementLevel(string eventId)
	{
		return this.achievements.Find(a => a.eventId == eventId).level;
	}

	public bool IsExistAchievement(string eventId)
	{
		// Calls Equals on each stored eventId, so an entry whose eventId is null throws here,
		// whereas the == comparisons in the other methods accept it.
		return this.achievements.Exists(a => a.eventId.Equals(eventId));
	}

	public void RemoveAchievement(string eventId)
	{
		// Removes every entry with this eventId, including any duplicates AddAchievement appended.
		this.achievements.RemoveAll(a => a.eventId.Equals(eventId));
	}

	/// <summary>
	/// After logging, returns null for an unknown eventId, so callers must check for null.
	/// </summary>
	public AchievementsDeserializeData GetAchievementData(string eventId)
	{
		AchievementsDeserializeData achievementData = this.achievements.Find(a => a.eventId == eventId);
		if (achievementData == null)
		{
			UnityEngine.Debug.LogErrorFormat("GetAchievementData. Error: achievementData == null for eventId: {0}", eventId);
			return null;
		}
		return achievementData;
	}

	/// <summary>
	/// Stored exactly as given; SetTimersFromMillisToSeconds does not touch this field.
	/// </summary>
	public void SetDailyQuestTimeout(long timeoutTimestamp)
	{
		this.dailyQuestsTimeout = timeoutTimestamp;
	}
}

/// <summary>
/// Holds the stats and customization of one weapon. kills, shots, killsHead, wins and shotsGoal
/// have public setters for direct updates. battles, paint and paintLeft change after construction
/// only through the methods below.
/// </summary>
public class CustomPlayerDataWeapon
{
	/// <summary>
	/// The parameter order is not the property order, and EmptyWeapon depends on it. Reordering
	/// these same-typed int parameters would silently move values between fields.
	/// </summary>
	public CustomPlayerDataWeapon(List<string> upgrades, int shotsGoal, int kills, int battles, int killsHead, int paintLeft, int wins, string weaponId, int shots, string paint, int deaths)
	{
		this.upgrades = upgrades;
		this.shotsGoal = shotsGoal;
		this.kills = kills;
		this.battles = battles;
		this.killsHead = killsHead;
		this.paintLeft = paintLeft;
		this.wins = wins;
		this.weaponId = weaponId;
		this.shots = shots;
		this.paint = paint;
		this.deaths = deaths;
	}

	/// <summary>
	/// The constructor argument replaces this initializer. AddWeaponUpgrade keeps the entries
	/// unique.
	/// </summary>
	public List<string> upgrades = new List<string>();

	#region peristance fields
	public int shotsGoal { get; set; }
	public int kills { get; set; }
	public int battles { get; private set; }
	public int killsHead { get; set; }
	public int paintLeft { get; private set; }
	public int wins { get; set; }
	public string weaponId { get; private set; }
	public int shots { get; set; }
	public string paint { get; private set; }
	public int deaths { get; private set; }
	#endregion peristance fields

	public void SetWeaponPaintD(string upaint)
	{
		this.paint = upaint;
	}

	public void SetCountBattleWeaponPaintD(int count)
	{
		this.paintLeft = count;
	}

	public void IncremetBattle()
	{
		this.battles++;
	}
}

/// <summary>
/// Holds one armor's record. Every property has a private setter, so hits, battles, paint and
/// paintLeft change after construction only through the methods below.
/// </summary>
public class CustomPlayerDataArmor
{
	/// <summary>
	/// EmptyArmor depends on this order: upgrades, hits, paintLeft, armorId, paint, battles.
	/// </summary>
	public CustomPlayerDataArmor(List<string> upgrades, int hits, int paintLeft, string armorId, string paint, int battles)
	{
		this.upgrades = upgrades;
		this.hits = hits;
		this.paintLeft = paintLeft;
		this.armorId = armorId;
		this.paint = paint;
		this.battles = battles;
	}
	/// <summary>
	/// The constructor argument replaces this initializer. AddArmorUpgrade keeps the entries
	/// unique.
	/// </summary>
	public List<string> upgrades = new List<string>();

	#region peristance fields
	public int hits { get; private set; }
	public int paintLeft { get; private set; }
	public string armorId { get; private set; }
	public string paint { get; private set; }
	public int battles { get; private set; }
	#endregion peristance fields

	public void SetArmorPaintD(string upaint)
	{
		this.paint = upaint;
	}

	public void SetCountBattleArmorPaintD(int count)
	{
		this.paintLeft = count;
	}

	public void IncrementHits()
	{
		this.hits++;
	}

	public void IncremetBattle()
	{
		this.battles++;
	}
}

/// <summary>
/// A name pair for login_social whose properties are set only through the constructor.
/// </summary>
public class CustomPlayerDataLoginDeserialize
{
	public CustomPlayerDataLoginDeserialize(string name, string id)
	{
		this.name = name;
		this.id = id;
	}

	public string name { get; private set; }
	public string id { get; private set; }
}

/// <summary>
/// A plain mutable record: eventId is the match key for the achievement methods above. value
/// changes through IncrementAchievementValue and IncreaseAchievementQuality, and level through
/// IncrementAchievementLevel.
/// </summary>
public class AchievementsDeserializeData
{
	public string eventId;
	public int value;
	public int level;
}

/// <summary>
/// SetQuestActive and AwardQuest flip isActive and isAwarded, and value holds the progress counted
/// by the quest methods.
/// </summary>
public class QuestDeserializeData
{
	public string id;
	public int value;
	public bool isAwarded;
	public string eventName;
	public bool isActive;
}

/// <summary>
/// mapid is the key that SetMastering and AddMastering match on.
/// </summary>
public class MasteringDeserializeData
{
	public int exp;
	public string mapid;
	public MasteringDeserializeData()
	{
	}
	/// <summary>
	/// Copies both fields into a new instance, so later changes to the copy leave the source entry
	/// alone.
	/// </summary>
	public MasteringDeserializeData(MasteringDeserializeData mastering)
	{
		exp = mastering.exp;
		mapid = mastering.mapid;
	}
}

/// <summary>
/// IncreaseLocationBonusCount creates entries with count 1 and increments count afterwards.
/// </summary>
public class LocationsDeserializeData
{
	public string id;
	public int count;
}

/// <summary>
/// timestamp is divided in place by SetTimersFromMillisToSeconds and then read as seconds by
/// IsBoughtInappLastMonth.
/// </summary>
public class WalletDeserializeData
{
	public string id;
	public string packId;
	public long timestamp;
}

/// <summary>
/// Both fields are overwritten in place by SetSquadToJoin, and ClearSquadToJoin blanks only the
/// key.
/// </summary>
public class SquadToJoinData
{
	public string id;
	public string name;
}

/// <summary>
/// AddAvatar creates entries with a unique key, and IsAvailableAvatar searches for them.
/// </summary>
public class AvatarsDeserializeData
{
	public string id;
}
