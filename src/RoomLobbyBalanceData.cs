/*
 * Builds the game's balance tables from one JSON string per table plus a SmartFox settings object.
 * The constructor handles each table the same way. It deserializes the string into a list of
 * deserialize-side records and stores that list on the passed data object. It then wraps each
 * record in its runtime type and hands the result to checkData, which throws on an empty or null
 * table. Settings go through GetSettingsBalanceData, which maps the object through its JSON form
 * and then fills the time boost and zoom lists by hand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Newtonsoft.Json;

/// <summary>
/// Holds one list per balance table plus a single settings object. Every list is filled and checked
/// in the constructor, so a constructed instance has no empty table.
/// </summary>
public class RoomLobbyBalanceData
{
	
	public List<RoomsBalanceData> 				rooms;
	public List<ArmoryBalanceData> 				armory;
	public List<ArmoryUpgradesBalanceData> 		armoryUpgrades;
	public List<WeaponBalanceData> 				weapon;
	public List<WeaponUpgradesBalanceData> 		weaponUpgrades;
	public List<RanksBalanceData> 				ranks;
	public List<InappsBalanceData> 				inapps;
	public List<OffersBalanceData> 				offers;
	public List<VipsBalanceData> 				vips;
	/// <summary>
	/// The field shares its name with its type, so inside this class a bare SettingsBalanceData
	/// means the field, except where a type is expected.
	/// </summary>
	public SettingsBalanceData 					SettingsBalanceData;
	public List<ArmoryCamouflagesBalanceData> 	armoryCamouflages;
	public List<WeaponCamouflagesBalanceData> 	weaponCamouflages;
	public List<AwardsBalanceData> 				awards;
    public List<RatingsBalanceData> 			ratings;
	public List<AvatarsBalanceData> 			avatars;
	public List<EmblemsBalanceData> 			emblems;
	public List<TournamentsBalanceData> 		tournaments;
	public List<LeaguesBalanceData> 			leagues;
	public List<SubLeaguesBalanceData> 			subLeagues;
	public List<DailyVisitAwardsBalanceData> 	dailyVisitAwards;
	public List<OutfitsBalanceData>			 	outfits;
	public List<AchievementsBalanceData>		achievements;
	public List<QuestsBalanceData>				dailyQuests;

    /// <summary>
    /// The data argument is mutated: each of its table lists is overwritten with the freshly
    /// deserialized records. Parameters are not processed in their declared order; for example
    /// jsonOffers is read right after jsonInapps.
    /// </summary>
    public RoomLobbyBalanceData(RoomLobbyBalanceDataDeserialize data
			, string jsonRooms
			, string jsonArmory	
			, string jsonArmoryUpgrades	
			, string jsonWeapon	
			, string jsonWeaponUpgrades	
			, string jsonRanks
			, string jsonInapps
			, string jsonVips
			, ISFSObject settingsSFSObject
			, string jsonArmoryCamouflages
			, string jsonWeaponCamouflages
			, string jsonAwards
			, string jsonOffers
			, string jsonRatings
			, string jsonAvatars
			, string jsonEmblems
			, string jsonTournaments
			, string jsonLeagues
			, string jsonSubLeagues
			, string jsonDailyVisitAwards
			, string jsonOutfits
			, string jsonAchievements
			, string jsonDailyQuests)
    {
		rooms 					= new List<RoomsBalanceData>();
		armory 					= new List<ArmoryBalanceData>();
		armoryUpgrades 			= new List<ArmoryUpgradesBalanceData>();
		weapon 					= new List<WeaponBalanceData>();
		weaponUpgrades 			= new List<WeaponUpgradesBalanceData>();
		ranks 					= new List<RanksBalanceData>();
		inapps 					= new List<InappsBalanceData>();
		offers 					= new List<OffersBalanceData>();
		vips 					= new List<VipsBalanceData>();
		armoryCamouflages 		= new List<ArmoryCamouflagesBalanceData>();
		weaponCamouflages 		= new List<WeaponCamouflagesBalanceData>();
		awards 					= new List<AwardsBalanceData>();
        ratings	 				= new List<RatingsBalanceData>();
		avatars 				= new List<AvatarsBalanceData>();
		emblems 				= new List<EmblemsBalanceData>();
		tournaments 			= new List<TournamentsBalanceData>();
		leagues 				= new List<LeaguesBalanceData>();
		subLeagues 				= new List<SubLeaguesBalanceData>();
		dailyVisitAwards 		= new List<DailyVisitAwardsBalanceData>();
		outfits 				= new List<OutfitsBalanceData>();
		achievements 			= new List<AchievementsBalanceData>();
		dailyQuests 			= new List<QuestsBalanceData>();

		// A JSON literal null gives a null list here, and the Select below then throws
		// ArgumentNullException before checkData runs. An empty array "[]" reaches checkData,
		// which throws.
		data.rooms 				= JsonConvert.DeserializeObject<List<RoomsBalanceDataDeserialize>>(jsonRooms);
		rooms 					= data.rooms.Select(d => new RoomsBalanceData(d)).ToList();
		// Construction stops at the first failing table, so tables listed later in the constructor
		// are never built once an earlier one throws.
		checkData(rooms);

		data.armory 				= JsonConvert.DeserializeObject<List<ArmoryBalanceDataDeserialize>>(jsonArmory);
		armory 				= data.armory.Select(d => new ArmoryBalanceData(d)).ToList();
		checkData(armory);

		data.armoryUpgrades 			= JsonConvert.DeserializeObject<List<ArmoryUpgradesBalanceDataDeserialize>>(jsonArmoryUpgrades);
		armoryUpgrades 			= data.armoryUpgrades.Select(d => new ArmoryUpgradesBalanceData(d)).ToList();
		checkData(armoryUpgrades);

		data.weapon 				= JsonConvert.DeserializeObject<List<WeaponBalanceDataDeserialize>>(jsonWeapon);
		weapon 				= data.weapon.Select(d => new WeaponBalanceData(d)).ToList();
		checkData(weapon);

		data.weaponUpgrades 			= JsonConvert.DeserializeObject<List<WeaponUpgradesBalanceDataDeserialize>>(jsonWeaponUpgrades);
		weaponUpgrades 			= data.weaponUpgrades.Select(d => new WeaponUpgradesBalanceData(d)).ToList();
		checkData(weaponUpgrades);

		data.ranks 				= JsonConvert.DeserializeObject<List<RanksBalanceDataDeserialize>>(jsonRanks);
		ranks 				= data.ranks.Select(d => new RanksBalanceData(d)).ToList();
		checkData(ranks);

		data.inapps 			= JsonConvert.DeserializeObject<List<InappsBalanceDataDeserialize>>(jsonInapps);
		inapps 					= data.inapps.Select(d => new InappsBalanceData(d)).ToList();
		checkData(inapps);

		data.offers 			= JsonConvert.DeserializeObject<List<OffersBalanceDataDeserialize>>(jsonOffers);
		offers 					= data.offers.Select(d => new OffersBalanceData(d)).ToList();
		checkData(offers);

		data.vips 				= JsonConvert.DeserializeObject<List<VipsBalanceDataDeserialize>>(jsonVips);
		vips 					= data.vips.Select(d => new VipsBalanceData(d)).ToList();
		checkData(vips);

		// Settings are built between the vips and camouflage tables. An exception in
		// GetSettingsBalanceData therefore stops construction before any camouflage table is read.
		SettingsBalanceData		= GetSettingsBalanceData(settingsSFSObject);

		data.armoryCamouflages 			= JsonConvert.DeserializeObject<List<ArmoryCamouflagesBalanceDataDeserialize>>(jsonArmoryCamouflages);
		armoryCamouflages 			= data.armoryCamouflages.Select(d => new ArmoryCamouflagesBalanceData(d)).ToList();
		checkData(armoryCamouflages);

		data.weaponCamouflages 			= JsonConvert.DeserializeObject<List<WeaponCamouflagesBalanceDataDeserialize>>(jsonWeaponCamouflages);
		weaponCamouflages 			= data.weaponCamouflages.Select(d => new WeaponCamouflagesBalanceData(d)).ToList();
		checkData(weaponCamouflages);

		data.awards 			= JsonConvert.DeserializeObject<List<AwardsBalanceDataDeserialize>>(jsonAwards);
		awards 					= data.awards.Select(d => new AwardsBalanceData(d)).ToList();
		checkData(awards);

		data.ratings 			= JsonConvert.DeserializeObject<List<RatingsBalanceDataDeserialize>>(jsonRatings);
		ratings 				= data.ratings.Select(d => new RatingsBalanceData(d)).ToList();
		checkData(ratings);

		data.avatars			= JsonConvert.DeserializeObject<List<AvatarsBalanceDataDeserialize>>(jsonAvatars);
		avatars					= data.avatars.Select(d => new AvatarsBalanceData(d)).ToList();
		checkData(avatars);

		data.emblems			= JsonConvert.DeserializeObject<List<EmblemsBalanceDataDeserialize>>(jsonEmblems);
		emblems					= data.emblems.Select(d => new EmblemsBalanceData(d)).ToList();
		checkData(emblems);

		data.tournaments		= JsonConvert.DeserializeObject<List<TournamentsBalanceDataDeserialize>>(jsonTournaments);
		tournaments				= data.tournaments.Select(d => new TournamentsBalanceData(d)).ToList();
		checkData(tournaments);

		data.leagues			= JsonConvert.DeserializeObject<List<LeaguesBalanceDataDeserialize>>(jsonLeagues);
		leagues					= data.leagues.Select( d => new LeaguesBalanceData(d) ).ToList();
		checkData(leagues);

		data.subLeagues			= JsonConvert.DeserializeObject<List<SubLeaguesBalanceDataDeserialize>>(jsonSubLeagues);
		subLeagues				= data.subLeagues.Select( d => new SubLeaguesBalanceData(d) ).ToList();
		checkData(subLeagues);

		data.dailyVisitAwards	= JsonConvert.DeserializeObject<List<DailyVisitAwardsBalanceDataDeserialize>>(jsonDailyVisitAwards);
		dailyVisitAwards		= data.dailyVisitAwards.Select( d => new DailyVisitAwardsBalanceData(d) ).ToList();
		checkData(dailyVisitAwards);
		// Sorting happens after the check and rebuilds the list ordered by dayNumber. For example,
		// days 3, 1, 2 in the JSON become 1, 2, 3. OrderBy is stable, so entries with equal
		// dayNumber keep their JSON order.
		dailyVisitAwards		= dailyVisitAwards.OrderBy(d => d.dayNumber).ToList();

		data.outfits			= JsonConvert.DeserializeObject<List<OutfitsBalanceDataDeserialize>>(jsonOutfits);
		outfits					= data.outfits.Select( d => new OutfitsBalanceData(d) ).ToList();
		checkData(outfits);

		data.achievements		= JsonConvert.DeserializeObject<List<AchievementsBalanceDataDeserialize>>(jsonAchievements);
		achievements			= data.achievements.Select( d => new AchievementsBalanceData(d) ).ToList();
		checkData(achievements);

		data.dailyQuests		= JsonConvert.DeserializeObject<List<QuestsBalanceDataDeserialize>>(jsonDailyQuests);
		dailyQuests				= data.dailyQuests.Select( d => new QuestsBalanceData(d) ).ToList();
		checkData(dailyQuests);
	
	}
	

	/// <summary>
	/// Throws when Utils.IsNullOrEmpty reports the sequence as null or empty, and returns without
	/// effect otherwise.
	/// </summary>
	private void checkData<T>(IEnumerable<T> items)
    {
        if (Utils.IsNullOrEmpty(items))
        {
            // The message embeds the runtime type of the sequence, such as a List of
            // RoomsBalanceData, which tells which table failed.
            throw new System.Exception("Static balance null data" + items.GetType() + " SFSArray");
        }
    }

	
	private SettingsBalanceData GetSettingsBalanceData(ISFSObject settingsSFSObject)
    {
		// The whole settings object is first mapped through its JSON text. The entries added below
		// are then appended to whatever lists that mapping produced. So SettingsBalanceData must
		// come out of deserialization with lobby, battle and both lists non-null.
		SettingsBalanceData settingsBalanceData = JsonConvert.DeserializeObject<SettingsBalanceData>(settingsSFSObject.ToJson());
		ISFSObject lobbySettings =settingsSFSObject.GetSFSObject("lobby");
		ISFSObject battleSettings =settingsSFSObject.GetSFSObject("battle");

		// Requires a "timeBoostValues" array inside the "lobby" object and a "zoom" array inside
		// the "battle" object.
		ISFSArray timeBoostSetting = lobbySettings.GetSFSArray("timeBoostValues");
		ISFSArray zoomSetting = battleSettings.GetSFSArray("zoom");

		// Each element must be an object with integer "period" and "interval" keys. It becomes one
		// TimeBoostValue.
		for(int i = 0; i<timeBoostSetting.Count; i++) {
			int period = timeBoostSetting.GetSFSObject(i).GetInt("period");
				int interval = timeBoostSetting.GetSFSObject(i).GetInt("interval");
			settingsBalanceData.lobby.timeBoostValues.Add( new TimeBoostValue() { period = period, interval = interval });
		}

		// Orders time boosts ascending by period, covering both entries from deserialization and
		// those just added. For example, periods 60, 10, 30 become 10, 30, 60. List.Sort is not
		// stable, so entries with equal periods may swap.
		settingsBalanceData.lobby.timeBoostValues.Sort((periodX, periodY) => periodX.period.CompareTo(periodY.period));

		// Zoom entries are appended in array order and, unlike the time boosts, are not sorted.
		// Each element supplies float "fovValue" and "zoom" keys.
		for(int i = 0; i < zoomSetting.Count; i++)
        {
			float fovValue = zoomSetting.GetSFSObject(i).GetFloat("fovValue");
			float zoom = zoomSetting.GetSFSObject(i).GetFloat("zoom");
			settingsBalanceData.battle.zoom.Add(new ZoomData() { fovValue = fovValue, zoom = zoom });
		}

		// The returned object is stored in the SettingsBalanceData field by the constructor.
		return settingsBalanceData;
    }

}
