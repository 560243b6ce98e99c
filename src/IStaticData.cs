/*
 * Read access to game balance data. SetData takes a RoomLobbyBalanceData, and the getters expose
 * typed balance records grouped by category: rooms, weapons, armor, their upgrades and
 * camouflages, ranks, awards, leagues, avatars, emblems, VIPs, daily visit awards, achievements,
 * quests and more. Most categories offer a full collection plus lookups by id, 3D model name,
 * unlock id or type. Full collections come back as ReadOnlyCollection, except inapps and offers,
 * which are List.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public interface IStaticData : IDisposable
{
    void SetData(RoomLobbyBalanceData data);
    ReadOnlyCollection<RoomsBalanceData> GetRoomData();
    /// <summary>
    /// Mastering lookups key a map by location name and level; one returns the map id, the other
    /// the full room record.
    /// </summary>
    string GetIDMapForMastering(string location, int locationLevel);
    RoomsBalanceData GetMapForMastering(string location, int locationLevel);
    ReadOnlyCollection<WeaponBalanceData> GetWeaponData();
    /// <summary>
    /// Filtered by a weapon type string; filtered results are List, unlike the read-only full
    /// collections.
    /// </summary>
    List<WeaponBalanceData> GetWeaponDataAllFromType(string type);
    WeaponBalanceData GetWeaponDataFromID(string id);
    WeaponBalanceData GetWeaponDataFromModel3D(string model3d);
    WeaponBalanceData GetWeaponDataEmptyElement();
    ReadOnlyCollection<WeaponUpgradesBalanceData> GetUpgradeWeaponData();
    /// <summary>
    /// Upgrade lists are filtered by both a type string and the owning item's name.
    /// </summary>
    List<WeaponUpgradesBalanceData> GetUpgradeWeaponDataAllFromTypeAndArmory(string type, string weaponName);
    WeaponUpgradesBalanceData GetUpgradeWeaponDataFromID(string id);
    ReadOnlyCollection<ArmoryBalanceData> GetArmorData();
    ArmoryBalanceData GetArmorDataFromID(string id);
    ArmoryBalanceData GetArmorDataFromModel3D(string model3d);
    ArmoryBalanceData GetArmoryDataEmptyElement();
    ReadOnlyCollection<ArmoryUpgradesBalanceData> GetUpgradeArmorData();
    List<ArmoryUpgradesBalanceData> GetUpgradeArmorDataAllFromTypeAndArmory(string type, string armoryName);
    ArmoryUpgradesBalanceData GetUpgradeArmorDataFromID(string id);
    List<InappsBalanceData> GetInappsData();
    List<OffersBalanceData> GetOffers();
    ReadOnlyCollection<RanksBalanceData> GetRanksData();
    RanksBalanceData GetRanksDataFromLvl(int lvl);
    /// <summary>
    /// Rank conversions go both ways: GetRangFromExp turns experience into a rank level, GetRankExp
    /// turns a level back into experience, and MaxRank gives the top level.
    /// </summary>
    int GetRangFromExp(int exp);
    int GetRankExp(int rankLevel);
    int MaxRank();
    SettingsBalanceData GetSettings();
    ReadOnlyCollection<WeaponCamouflagesBalanceData> GetWeaponCamouflages();
    WeaponCamouflagesBalanceData GetWeaponCamouflagesFromID(string id);
    ReadOnlyCollection<ArmoryCamouflagesBalanceData> GetArmoryCamouflages();
    ArmoryCamouflagesBalanceData GetArmoryCamouflagesFromID(string id);
    ReadOnlyCollection<AwardsBalanceData> GetAwardsList();
    AwardsBalanceData GetAwardFromID(string id);
    AwardsBalanceData GetAwardByUnlock(string unlockId);
    ReadOnlyCollection<RatingsBalanceData> GetRatingsData();
    ReadOnlyCollection<TournamentsBalanceData> GetTournamentsData();
    ReadOnlyCollection<LeaguesBalanceData> GetLeaguesData();
    /// <summary>
    /// Leagues and sub-leagues can be looked up by a string id or by a LeagueId or SubLeagueId
    /// value.
    /// </summary>
    LeaguesBalanceData GetLeagueById(string leagueId);
    LeaguesBalanceData GetLeagueById(LeagueId leagueId);
    ReadOnlyCollection<SubLeaguesBalanceData> GetSubLeaguesData();
    SubLeaguesBalanceData GetSubLeagueById(string subLeagueId);
    SubLeaguesBalanceData GetSubLeagueById(SubLeagueId subLeagueId);
    ReadOnlyCollection<AvatarsBalanceData> GetAvatarsData();
    AvatarsBalanceData GetAvatarDataById(string avatarId);
    ReadOnlyCollection<EmblemsBalanceData> GetEmblemsData();
    EmblemsBalanceData GetEmblemDataById(string emblemId);
    ReadOnlyCollection<VipsBalanceData> GetVipsData();
    /// <summary>
    /// Four lookups work by unlock id: awards, VIPs, daily visit awards and achievements.
    /// </summary>
    VipsBalanceData GetVipDataByUnlock(string unlockId);
    ReadOnlyCollection<DailyVisitAwardsBalanceData> GetDailyVisitAwardsData();
    /// <summary>
    /// Daily visit awards are also indexed by day number.
    /// </summary>
    DailyVisitAwardsBalanceData GetDailyVisitAwardDataByDay(int dayNumber);
    DailyVisitAwardsBalanceData GetDailyVisitAwardDataByUnlock(string unlockId);
    OutfitsBalanceData GetOutfitDataById(string outfitId);
    ReadOnlyCollection<AchievementsBalanceData> GetAchievementsData();
    AchievementsBalanceData GetAchievementDataById(string achievementId);
    AchievementsBalanceData GetAchievementDataByUnlock(string unlockId);
    ReadOnlyCollection<QuestsBalanceData> GetQuestsData();
    QuestsBalanceData GetQuestDataById(string questId);
    /// <summary>
    /// Quests filtered by QuestEventType still come back read-only.
    /// </summary>
    ReadOnlyCollection<QuestsBalanceData> GetQuestsDataByEvent(QuestEventType questType);
}
