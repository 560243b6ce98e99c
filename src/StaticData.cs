/*
 * Holds the balance tables received from the network and answers lookups over them. The
 * constructor subscribes SetData to the static-balance success event and Dispose removes it, so
 * data arrives asynchronously and every getter reads whatever RoomLobbyBalanceData was last
 * stored. On arrival SetData runs consistency checks: every unlockable item flagged needUnlock
 * must be granted by an award, daily visit award, VIP or achievement, and achievement and
 * daily-quest event names must match their enums in both directions. Mismatches are only logged.
 * The getters return read-only views of the stored lists, filtered lists, or single elements
 * matched by id, model, type or level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine.Purchasing;
using UnityEngine;

public class StaticData : IStaticData, IDisposable
{
    private INetworkProvider _netProvider;

    #region Статичные данные

    //данные получаемые из таблицы
    private RoomLobbyBalanceData _roomsBalanceDatas;

    #endregion

    public StaticData(INetworkProvider networkProvider)
    {
        _netProvider = networkProvider;
        // Data can arrive at any time after construction, so a getter called before the first
        // response finds this field unset.
        _netProvider.EventsAgregator.StaticBalanceEvent.ResponseSuccess += SetData;
    }

    public void Dispose()
    {
        // Mirrors the constructor's subscription so a disposed instance stops receiving balance
        // updates.
        _netProvider.EventsAgregator.StaticBalanceEvent.ResponseSuccess -= SetData;
    }

    public void SetData(RoomLobbyBalanceData data)
    {
        // The field is assigned before the null check, so a null response clears the previous
        // snapshot instead of keeping it.
        _roomsBalanceDatas = data;
        if (_roomsBalanceDatas == null)
        {
            Debug.LogErrorFormat("SetData. Error: no room balance data for check!");
            return;
        }
        // The checks only log; the data stays stored even when they find mismatches.
        CheckLockedContent();
        CheckAchievements();
        CheckDailyQuests();
    }

    /// <summary>
    /// For each of the six unlockable tables, every entry flagged needUnlock whose id no award
    /// source grants is logged with its table and id; entries without the flag are not checked.
    /// </summary>
    private void CheckLockedContent()
    {
        _roomsBalanceDatas.weapon.ForEach(wData =>
        {
            if (wData.needUnlock && !IsExistUnlock(wData.id))
                Debug.LogErrorFormat("StaticData. Error: no award unlock for weapon: {0}", wData.id);
        });
        _roomsBalanceDatas.armory.ForEach(wData =>
        {
            if (wData.needUnlock && !IsExistUnlock(wData.id))
                Debug.LogErrorFormat("StaticData. Error: no award unlock for armory: {0}", wData.id);
        });
        _roomsBalanceDatas.weaponCamouflages.ForEach(wData =>
        {
            if (wData.needUnlock && !IsExistUnlock(wData.id))
                Debug.LogErrorFormat("StaticData. Error: no award unlock for weaponCamouflage: {0}", wData.id);
        });
        _roomsBalanceDatas.armoryCamouflages.ForEach(wData =>
        {
            if (wData.needUnlock && !IsExistUnlock(wData.id))
                Debug.LogErrorFormat("StaticData. Error: no award unlock for armoryCamouflage: {0}", wData.id);
        });
        _roomsBalanceDatas.avatars.ForEach(wData =>
        {
            if (wData.needUnlock && !IsExistUnlock(wData.id))
                Debug.LogErrorFormat("StaticData. Error: no award unlock for avatar: {0}", wData.id);
        });
        _roomsBalanceDatas.emblems.ForEach(wData =>
        {
            if (wData.needUnlock && !IsExistUnlock(wData.id))
                Debug.LogErrorFormat("StaticData. Error: no award unlock for emblem: {0}", wData.id);
        });
    }

    /// <summary>
    /// Two-way comparison: every AchievementEventType name except NONE must appear as some
    /// achievement's eventId, and every eventId must be one of those names. Example: with enum
    /// names KILL and WIN and table eventIds KILL and LOSE, WIN is logged as missing from the data
    /// and LOSE as missing from the enum.
    /// </summary>
    private void CheckAchievements()
    {
        List<string> achievementsEnumList = Enum.GetNames(typeof(AchievementEventType)).ToList();
        List<string> staticAchievementsList = _roomsBalanceDatas.achievements.Select(a => a.eventId).ToList();
        // NONE is removed before both passes, so a table eventId of NONE is reported as absent
        // from the enum.
        achievementsEnumList.Remove(AchievementEventType.NONE.ToString());
        achievementsEnumList.ForEach(aEventId =>
        {
            if (!staticAchievementsList.Contains(aEventId))
                Debug.LogErrorFormat("StaticData->CheckAchievements. Error: staticAchievemetnsList doesn't contains enum eventId: {0}", aEventId);
        });
        staticAchievementsList.ForEach(aEventId =>
        {
            if (!achievementsEnumList.Contains(aEventId))
                Debug.LogErrorFormat("StaticData->CheckAchievements. Error: achievementsEnumList doesn't contains static eventId: {0}", aEventId);
        });
    }

    /// <summary>
    /// Same two-way check as CheckAchievements, matching QuestEventType names against each daily
    /// quest's eventName.
    /// </summary>
    private void CheckDailyQuests()
    {
        List<string> questsEnumList = Enum.GetNames(typeof(QuestEventType)).ToList();
        List<string> staticQuestsList = _roomsBalanceDatas.dailyQuests.Select(a => a.eventName).ToList();
        questsEnumList.Remove(QuestEventType.NONE.ToString());
        questsEnumList.ForEach(aEventId =>
        {
            if (!staticQuestsList.Contains(aEventId))
                Debug.LogErrorFormat("StaticData->CheckDailyQuests. Error: staticQuestsList doesn't contains enum eventId: {0}", aEventId);
        });
        staticQuestsList.ForEach(aEventId =>
        {
            if (!questsEnumList.Contains(aEventId))
                Debug.LogErrorFormat("StaticData->CheckDailyQuests. Error: questsEnumList doesn't contains static eventId: {0}", aEventId);
        });
    }

    /// <summary>
    /// Searches the unlocks lists of awards, daily visit awards, VIPs and achievements, in that
    /// order, for an exact case-sensitive match with unlockId.
    /// </summary>
    private bool IsExistUnlock(string unlockId)
    {
        bool isExist = false;
        foreach(var awardUnlocks in _roomsBalanceDatas.awards)
        {
            if (awardUnlocks.unlocks.Count > 0)
            {
                foreach (var id in awardUnlocks.unlocks)
                    if (unlockId.Equals(id))
                    {
                        isExist = true;
                        // This break leaves only the inner loop; the isExist check below it then
                        // stops the outer loop.
                        break;
                    }
            }
            if (isExist)
                break;
        }
        // Once isExist is true, each later loop still enters, but it breaks after its first
        // element, so the result stays true.
        foreach (var dailyVisitAwardUnlocks in _roomsBalanceDatas.dailyVisitAwards)
        {
            if (dailyVisitAwardUnlocks.unlocks.Count > 0)
            {
                foreach (var id in dailyVisitAwardUnlocks.unlocks)
                    if (unlockId.Equals(id))
                    {
                        isExist = true;
                        break;
                    }
            }
            if (isExist)
                break;
        }
        foreach (var vipUnlocks in _roomsBalanceDatas.vips)
        {
            if (vipUnlocks.unlocks.Count > 0)
            {
                foreach (var id in vipUnlocks.unlocks)
                    if (unlockId.Equals(id))
                    {
                        isExist = true;
                        break;
                    }
            }
            if (isExist)
                break;
        }
        foreach (var achievementUnlocks in _roomsBalanceDatas.achievements)
        {
            if (achievementUnlocks.unlocks.Count > 0)
            {
                foreach (var id in achievementUnlocks.unlocks)
                    if (unlockId.Equals(id))
                    {
                        isExist = true;
                        break;
                    }
            }
            if (isExist)
                break;
        }
        // False only when none of the four tables lists the id in any unlocks entry.
        return isExist;
    }

    /// <summary>
    /// Removes rooms whose location is exactly "test" from the stored list itself and sorts that
    /// list in place by unlockLvl descending. The change persists for every later reader, including
    /// the two mastering lookups below. Example: unlockLvl 1, 5, 3 become 5, 3, 1. List.Sort is not
    /// stable, so rooms with equal unlockLvl may come back in any order.
    /// </summary>
    public ReadOnlyCollection<RoomsBalanceData> GetRoomData()
    {
        _roomsBalanceDatas.rooms.RemoveAll(f => f.location == "test");
        _roomsBalanceDatas.rooms.Sort((x, y) => y.unlockLvl.CompareTo(x.unlockLvl));
        return _roomsBalanceDatas.rooms.AsReadOnly();
    }


    /// <summary>
    /// Returns the roomId of the first room whose location and locationLevel both match, or
    /// string.Empty when no room matches.
    /// </summary>
    public string GetIDMapForMastering(string location, int locationLevel)
    {
        string mapId = string.Empty;
        RoomsBalanceData mapData = _roomsBalanceDatas.rooms.Find(f => f.location == location && f.locationLevel == locationLevel);
        if (mapData != null)
            mapId = mapData.roomId;
        return mapId;
    }

    /// <summary>
    /// Uses the same match as GetIDMapForMastering but returns the whole row, or null when no room
    /// matches.
    /// </summary>
    public RoomsBalanceData GetMapForMastering(string location, int locationLevel)
    {
        RoomsBalanceData mapData = _roomsBalanceDatas.rooms.Find(f => f.location == location && f.locationLevel == locationLevel);
        return mapData;
    }

    public ReadOnlyCollection<WeaponBalanceData> GetWeaponData()
    {
        return _roomsBalanceDatas.weapon.AsReadOnly();
    }

    public List<WeaponBalanceData> GetWeaponDataAllFromType(string type)
    {
        return _roomsBalanceDatas.weapon.FindAllElement(f => f.type == type);
    }

    public WeaponBalanceData GetWeaponDataFromID(string id)
    {
        return _roomsBalanceDatas.weapon.FindElement(f => f.id == id);
    }

    public WeaponBalanceData GetWeaponDataFromModel3D(string model3d)
    {
        return _roomsBalanceDatas.weapon.FindElement(f => f.model3d == model3d);
    }

    /// <summary>
    /// Builds a new instance from a default-constructed deserialize model on each call; the
    /// instance is not added to the weapon table.
    /// </summary>
    public WeaponBalanceData GetWeaponDataEmptyElement()
    {
        WeaponBalanceDataDeserialize emptyModel = new WeaponBalanceDataDeserialize();
        return new WeaponBalanceData(emptyModel);
    }

    public ReadOnlyCollection<WeaponUpgradesBalanceData> GetUpgradeWeaponData()
    {
        return _roomsBalanceDatas.weaponUpgrades.AsReadOnly();
    }

    public List<WeaponUpgradesBalanceData> GetUpgradeWeaponDataAllFromTypeAndArmory(string type, string weaponName)
    {
        return _roomsBalanceDatas.weaponUpgrades.FindAllElement(f => f.type == type && f.weaponName == weaponName);
    }

    public WeaponUpgradesBalanceData GetUpgradeWeaponDataFromID(string id)
    {
        return _roomsBalanceDatas.weaponUpgrades.FindElement(f => f.id == id);
    }

    public ReadOnlyCollection<ArmoryBalanceData> GetArmorData()
    {
        return _roomsBalanceDatas.armory.AsReadOnly();
    }

    public ArmoryBalanceData GetArmorDataFromID(string id)
    {
        return _roomsBalanceDatas.armory.FindElement(f => f.id == id);
    }

    public ArmoryBalanceData GetArmorDataFromModel3D(string model3d)
    {
        return _roomsBalanceDatas.armory.FindElement(f => f.model3d == model3d);
    }

    /// <summary>
    /// Builds a fresh armory entry from a default-constructed model on each call; the armory table
    /// is not changed.
    /// </summary>
    public ArmoryBalanceData GetArmoryDataEmptyElement()
    {
        ArmoryBalanceDataDeserialize emptyModel = new ArmoryBalanceDataDeserialize();
        return new ArmoryBalanceData(emptyModel);
    }

    public ReadOnlyCollection<ArmoryUpgradesBalanceData> GetUpgradeArmorData()
    {
        return _roomsBalanceDatas.armoryUpgrades.AsReadOnly();
    }

    public List<ArmoryUpgradesBalanceData> GetUpgradeArmorDataAllFromTypeAndArmory(string type, string armoryName)
    {
        return _roomsBalanceDatas.armoryUpgrades.FindAllElement(f => f.type == type && f.armoryName == armoryName);
    }

    public ArmoryUpgradesBalanceData GetUpgradeArmorDataFromID(string id)
    {
        return _roomsBalanceDatas.armoryUpgrades.FindElement(f => f.id == id);
    }

    [CanBeNull]
    public List<InappsBalanceData> GetInappsData()
    {
        // In the editor the platform is treated as vk, so editor runs get the vk store's rows.
        PlatformSocial socialPlatform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();
        if (socialPlatform == PlatformSocial.editor)
        {
            Debug.Log("PlatformSocial = editor. Если запуск из редактора без платформы, пропустите данное сообщение");
            socialPlatform = PlatformSocial.vk;
        }
        // The store field is compared with the enum member name, so it must equal a PlatformSocial
        // name exactly, for example "vk".
        List<InappsBalanceData> inapps = _roomsBalanceDatas.inapps.FindAll(f => f.store == socialPlatform.ToString());

        // Only ios and android rows get their currency code and localized price from the store
        // controller's product metadata; rows for other platforms are returned as the table holds
        // them.
        if (socialPlatform == PlatformSocial.ios || socialPlatform == PlatformSocial.android)
        {
            var controller = MonoBehaviourSingleton<GameEnvironment>.Instance.StoreController;
            if (controller == null)
            {
                Debug.Log("storeController NULL, FAILED");
                // Without a store controller, the filtered rows are returned without store prices.
                return inapps;
            }

            foreach (var inapp in inapps)
            {
                // Each row's id is used as the store product id. The values are written onto the
                // table's own objects, so later reads of the same rows see them too.
                inapp.mobileStoreCurrency = controller.products.WithID(inapp.id).metadata.isoCurrencyCode;
                // The store's decimal localizedPrice is narrowed to float here.
                inapp.mobileStorePrice = (float)controller.products.WithID(inapp.id).metadata.localizedPrice;
            }

        }

        return inapps;
    }

    [CanBeNull]
    public List<OffersBalanceData> GetOffers()
    {
        // ToList makes a new list, so callers can add or remove entries without changing the
        // table; the offer objects themselves are shared.
        return _roomsBalanceDatas.offers.AsReadOnly().ToList();
    }

    public ReadOnlyCollection<RanksBalanceData> GetRanksData()
    {
        return _roomsBalanceDatas.ranks.AsReadOnly();
    }

    public RanksBalanceData GetRanksDataFromLvl(int lvl)
    {
        return _roomsBalanceDatas.ranks.FindElement(f => f.lvl == lvl);
    }

    /// <summary>
    /// Returns the difference between the exp of rankLevel and the exp of the level below it, after
    /// clamping both levels into 0..MaxRank. Example: with exp 0, 100, 250 for levels 0, 1, 2,
    /// GetRankExp(2) is 250 - 100 = 150. GetRankExp(0) compares level 0 with itself and gives 0,
    /// and GetRankExp(7) is clamped to level 2.
    /// </summary>
    public int GetRankExp(int rankLevel)
    {
        // Zero is returned with an error log when the highest level is negative or either rank row
        // is not found.
        if (MaxRank() >= 0)
        {
            rankLevel = Mathf.Clamp(rankLevel, 0, MaxRank());
            int previewRangLevel = Mathf.Clamp(rankLevel - 1, 0, MaxRank());

            var currentRank = GetRanksDataFromLvl(rankLevel);
            var previewRank = GetRanksDataFromLvl(previewRangLevel);
            if (currentRank != null && previewRank != null)
            {
                return currentRank.exp - previewRank.exp;
            }
            else
            {
                Debug.LogError("Current or previe rang not found");
                return 0;
            }
        }
        else
        {
            Debug.LogError("MaxRang is negative");
            return 0;
        }
    }

    /// <summary>
    /// Returns the highest level whose exp is at or below the given exp. Example: thresholds 0,
    /// 100, 250 and exp 180 give level 1. If no threshold is that low, Max runs over an empty
    /// sequence and throws InvalidOperationException.
    /// </summary>
    public int GetRangFromExp(int exp)
    {
        return _roomsBalanceDatas.ranks.FindAll(f => f.exp <= exp).Max(f => f.lvl);
    }

    /// <summary>
    /// Throws InvalidOperationException when the ranks table is empty.
    /// </summary>
    public int MaxRank()
    {
        return _roomsBalanceDatas.ranks.Max(f => f.lvl);
    }

    public SettingsBalanceData GetSettings()
    {
        return _roomsBalanceDatas.SettingsBalanceData;
    }

    public ReadOnlyCollection<WeaponCamouflagesBalanceData> GetWeaponCamouflages()
    {
        return _roomsBalanceDatas.weaponCamouflages.AsReadOnly();
    }

    public WeaponCamouflagesBalanceData GetWeaponCamouflagesFromID(string id)
    {
        return _roomsBalanceDatas.weaponCamouflages.FindElement(f => f.id == id);
    }

    public ReadOnlyCollection<ArmoryCamouflagesBalanceData> GetArmoryCamouflages()
    {
        return _roomsBalanceDatas.armoryCamouflages.AsReadOnly();
    }

    public ArmoryCamouflagesBalanceData GetArmoryCamouflagesFromID(string id)
    {
        return _roomsBalanceDatas.armoryCamouflages.FindElement(f => f.id == id);
    }

    public ReadOnlyCollection<AwardsBalanceData> GetAwardsList()
    {
        return _roomsBalanceDatas.awards.AsReadOnly();
    }

    public AwardsBalanceData GetAwardFromID(string idAward)
    {
        return _roomsBalanceDatas.awards.FindElement(f => f.id == idAward);
    }

    /// <summary>
    /// Matches on the award's unlocks list, not on its id.
    /// </summary>
    public AwardsBalanceData GetAwardByUnlock(string unlockId)
    {
        return _roomsBalanceDatas.awards.FindElement(f => f.unlocks.Contains(unlockId));
    }

    public ReadOnlyCollection<RatingsBalanceData> GetRatingsData()
    {
        return _roomsBalanceDatas.ratings.AsReadOnly();
    }

    public ReadOnlyCollection<TournamentsBalanceData> GetTournamentsData()
    {
        return _roomsBalanceDatas.tournaments.AsReadOnly();
    }

    public ReadOnlyCollection<LeaguesBalanceData> GetLeaguesData()
    {
        return _roomsBalanceDatas.leagues.AsReadOnly();
    }

    public LeaguesBalanceData GetLeagueById(string leagueId)
    {
        return _roomsBalanceDatas.leagues.FindElement(league => league.id == leagueId);
    }

    /// <summary>
    /// Uses the value's ToString text as the id, so LeagueId names must equal the string ids in the
    /// leagues table.
    /// </summary>
    public LeaguesBalanceData GetLeagueById(LeagueId leagueId)
    {
        return GetLeagueById($"{leagueId}");
    }

    public ReadOnlyCollection<SubLeaguesBalanceData> GetSubLeaguesData()
    {
        return _roomsBalanceDatas.subLeagues.AsReadOnly();
    }

    public SubLeaguesBalanceData GetSubLeagueById(string subLeagueId)
    {
        return _roomsBalanceDatas.subLeagues.FindElement(league => league.id == subLeagueId);
    }

    /// <summary>
    /// Same ToString-based lookup as the LeagueId overload, against the sub-leagues table.
    /// </summary>
    public SubLeaguesBalanceData GetSubLeagueById(SubLeagueId subLeagueId)
    {
        return GetSubLeagueById($"{subLeagueId}");
    }

    public ReadOnlyCollection<AvatarsBalanceData> GetAvatarsData()
    {
        return _roomsBalanceDatas.avatars.AsReadOnly();
    }

    public AvatarsBalanceData GetAvatarDataById(string avatarId)
    {
        return _roomsBalanceDatas.avatars.FindElement(ava => ava.id == avatarId);
    }

    public ReadOnlyCollection<EmblemsBalanceData> GetEmblemsData()
    {
        return _roomsBalanceDatas.emblems.AsReadOnly();
    }

    public EmblemsBalanceData GetEmblemDataById(string emblemId)
    {
        return _roomsBalanceDatas.emblems.FindElement(emb => emb.id == emblemId);
    }

    public ReadOnlyCollection<VipsBalanceData> GetVipsData()
    {
        return _roomsBalanceDatas.vips.AsReadOnly();
    }

    /// <summary>
    /// Finds the VIP entry through its unlocks list; GetDailyVisitAwardDataByUnlock and
    /// GetAchievementDataByUnlock search their tables the same way.
    /// </summary>
    public VipsBalanceData GetVipDataByUnlock(string unlockId)
    {
        return _roomsBalanceDatas.vips.FindElement(data => data.unlocks.Contains(unlockId));
    }

    public ReadOnlyCollection<DailyVisitAwardsBalanceData> GetDailyVisitAwardsData()
    {
        return _roomsBalanceDatas.dailyVisitAwards.AsReadOnly();
    }

    /// <summary>
    /// dayNumber must match exactly; no range check or wrap-around is applied.
    /// </summary>
    public DailyVisitAwardsBalanceData GetDailyVisitAwardDataByDay(int dayNumber)
    {
        return _roomsBalanceDatas.dailyVisitAwards.FindElement(data => data.dayNumber == dayNumber);
    }

    public DailyVisitAwardsBalanceData GetDailyVisitAwardDataByUnlock(string unlockId)
    {
        return _roomsBalanceDatas.dailyVisitAwards.FindElement(data => data.unlocks.Contains(unlockId));
    }

    public OutfitsBalanceData GetOutfitDataById(string outfitId)
    {
        return _roomsBalanceDatas.outfits.FindElement(o => o.id == outfitId);
    }

    public ReadOnlyCollection<AchievementsBalanceData> GetAchievementsData()
    {
        return _roomsBalanceDatas.achievements.AsReadOnly();
    }

    public AchievementsBalanceData GetAchievementDataById(string achievementId)
    {
        return _roomsBalanceDatas.achievements.FindElement(o => o.id == achievementId);
    }

    public AchievementsBalanceData GetAchievementDataByUnlock(string unlockId)
    {
        return _roomsBalanceDatas.achievements.FindElement(data => data.unlocks.Contains(unlockId));
    }

    public ReadOnlyCollection<QuestsBalanceData> GetQuestsData()
    {
        return _roomsBalanceDatas.dailyQuests.AsReadOnly();
    }

    public QuestsBalanceData GetQuestDataById(string questId)
    {
        return _roomsBalanceDatas.dailyQuests.FindElement(o => o.id == questId);
    }

    /// <summary>
    /// Each quest's eventName is compared with the enum member name using case-sensitive Equals.
    /// FindAll builds a new list, so the read-only view wraps that list and not the table.
    /// </summary>
    public ReadOnlyCollection<QuestsBalanceData> GetQuestsDataByEvent(QuestEventType questType)
    {
        var questTypeString = questType.ToString();
        return _roomsBalanceDatas.dailyQuests.FindAll(q => q.eventName.Equals(questTypeString)).AsReadOnly();
    }
}
