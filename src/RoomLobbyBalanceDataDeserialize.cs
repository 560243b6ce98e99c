/*
 * Top-level deserialization target that gathers every balance section into one object, with one
 * list per record type. Each list starts empty, so a section that is never assigned is an empty
 * list rather than null. Entries keep their raw Deserialize types. Sections that have a matching
 * BalanceData class become read-only objects when each entry is passed to that class's
 * constructor.
 */
using System.Collections.Generic;

public class RoomLobbyBalanceDataDeserialize
{
	/// <summary>
	/// Each RoomsBalanceDataDeserialize entry carries its own spawnPoints list, which, unlike these
	/// lists, has no initializer.
	/// </summary>
	public List<RoomsBalanceDataDeserialize> rooms = new List<RoomsBalanceDataDeserialize>();
	public List<ArmoryBalanceDataDeserialize> armory = new List<ArmoryBalanceDataDeserialize>();
	public List<ArmoryUpgradesBalanceDataDeserialize> armoryUpgrades = new List<ArmoryUpgradesBalanceDataDeserialize>();
	public List<WeaponBalanceDataDeserialize> weapon = new List<WeaponBalanceDataDeserialize>();
	public List<WeaponUpgradesBalanceDataDeserialize> weaponUpgrades = new List<WeaponUpgradesBalanceDataDeserialize>();
	public List<RanksBalanceDataDeserialize> ranks = new List<RanksBalanceDataDeserialize>();
	public List<InappsBalanceDataDeserialize> inapps = new List<InappsBalanceDataDeserialize>();
	public List<OffersBalanceDataDeserialize> offers = new List<OffersBalanceDataDeserialize>();
	public List<VipsBalanceDataDeserialize> vips = new List<VipsBalanceDataDeserialize>();
	public List<ArmoryCamouflagesBalanceDataDeserialize> armoryCamouflages = new List<ArmoryCamouflagesBalanceDataDeserialize>();
	public List<WeaponCamouflagesBalanceDataDeserialize> weaponCamouflages = new List<WeaponCamouflagesBalanceDataDeserialize>();
	public List<AwardsBalanceDataDeserialize> awards = new List<AwardsBalanceDataDeserialize>();
	public List<RatingsBalanceDataDeserialize> ratings = new List<RatingsBalanceDataDeserialize>();
	public List<AvatarsBalanceDataDeserialize> avatars = new List<AvatarsBalanceDataDeserialize>();
	public List<EmblemsBalanceDataDeserialize> emblems = new List<EmblemsBalanceDataDeserialize>();
	public List<TournamentsBalanceDataDeserialize> tournaments = new List<TournamentsBalanceDataDeserialize>();
	public List<LeaguesBalanceDataDeserialize> leagues = new List<LeaguesBalanceDataDeserialize>();
	public List<SubLeaguesBalanceDataDeserialize> subLeagues = new List<SubLeaguesBalanceDataDeserialize>();
	public List<DailyVisitAwardsBalanceDataDeserialize> dailyVisitAwards = new List<DailyVisitAwardsBalanceDataDeserialize>();
	public List<OutfitsBalanceDataDeserialize> outfits = new List<OutfitsBalanceDataDeserialize>();
	public List<AchievementsBalanceDataDeserialize> achievements = new List<AchievementsBalanceDataDeserialize>();
	/// <summary>
	/// The field name differs from the element type: dailyQuests holds QuestsBalanceDataDeserialize
	/// entries, which are the input for QuestsBalanceData.
	/// </summary>
	public List<QuestsBalanceDataDeserialize> dailyQuests = new List<QuestsBalanceDataDeserialize>();
}
