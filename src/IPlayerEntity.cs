/*
 * Contract for the player's persistent profile. It hands out CustomPlayerDatas and applies
 * purchases, weapons, armor, upgrades, outfits, quests, achievements and many award kinds to it.
 * It also tracks rank, league, mastering, battle counts and the chosen battle. Changes are
 * announced through events, among them a wallet-update event paired with
 * GenerateActionWalletUpdate. LoadDataComplete appears here as it does on IQuestManager and
 * ISquad.
 */
using System;
using System.Collections.Generic;

public interface IPlayerEntity : IDisposable
{
    event Action ActionHideButtonRepeat;
    /// <summary>
    /// ActionUpdateData and ActionSetupCustomPlayerData both carry the whole CustomPlayerDatas
    /// rather than a change set.
    /// </summary>
    event Action<CustomPlayerDatas> ActionUpdateData;
    event Action<RanksBalanceData> ActionAwardRank;
    /// <summary>
    /// Carries two LeagueId values, a SubLeagueId and a bool; the sub-league event below carries
    /// two SubLeagueIds and a bool.
    /// </summary>
    event Action<LeagueId, LeagueId, SubLeagueId, bool> ActionChangeLeague;
    event Action<SubLeagueId, SubLeagueId, bool> ActionChangeSubLeague;
    event Action ActionWalletUpdate;
    event Action<string> ActionSetAvatar;
    event Action<RoomsBalanceData> ActionNewMastering;
    event Action ActionUpdateUsername;
    event Action ActionUnlockContent;
    event Action<RoomsBalanceData> ActionUnlockLocation;
    event Action<string> ActionApplyWeaponOutfit;
    event Action<string> ActionApplyArmorOutfit;
    event Action<CustomPlayerDatas> ActionSetupCustomPlayerData;

    void LoadDataComplete();
    CustomPlayerDatas GetData();
    void UpdateData();
    void WipePlayer();
    void UpdateUsername(string uname);
    void SetAvatar(string uavatar);
    void UpdateBanner(string ubanner);
    /// <summary>
    /// isJustCreateSquad separates a squad the player has just created from an existing one.
    /// </summary>
    void SetSquad(string squadId, bool isJustCreateSquad);
    void SetUpdateUsernameProcess(bool value);
    /// <summary>
    /// Takes the deserialized quest list together with a long timestamp for the quests' timeout.
    /// </summary>
    void SetupQuests(List<QuestDeserializeData> questsList, long questTimeoutTimestamp);
    void SetQuestAwarded(string questId);
    /// <summary>
    /// eventCount defaults to 0.
    /// </summary>
    void SetQuestActive(string questId, int eventCount = 0);
    void SetupAwards(List<AwardTopData> listIdAwards);
    /// <summary>
    /// The battle choice is a location map plus window mode; the Default and Ranked setters take no
    /// arguments, GetSavedBattleChoose returns void and GetBattleChoose returns the
    /// PlayerBattleChoose.
    /// </summary>
    void SetPLayerBattleChoose(string locationMap, TypeWindowInBattle modeBattle);
    void SetDefaultBattleChoose();
    void SetRankedBattleChoose();
    void SaveTutorial(int currentStage);
    void AddWalletPack(string packId);
    void AddWeapon(string weaponId);
    void AddArmor(string armorId);
    /// <summary>
    /// Upgrades are added against a target item id, separately for weapons and armor.
    /// </summary>
    void AddWeaponUpgrade(string targetId, string upgradeId);
    void AddArmorUpgrade(string targetId, string upgradeId);
    void AddUsedCamouflage(string camId);
    void ApplyOutfits(string packId, List<string> outfitsList);
    void AwardAchievement(AchievementsBalanceData achievementStaticData);
    void ApplyDailyVipAward(VipsBalanceData vipData);
    void ApplyAwardRank(RanksBalanceData awardRankData);
    void ApplyDailyVisitAward(DailyVisitAwardsBalanceData awardBalanceData);
    void ApplyMasteringAward(RoomsBalanceData newMastering);
    /// <summary>
    /// Cup awards take an award id and three AwardTopDataValues, one each for money, gold and
    /// tickets.
    /// </summary>
    void ApplyCupAwards(string awardId, AwardTopDataValues money, AwardTopDataValues gold, AwardTopDataValues tickets);
    /// <summary>
    /// Takes the win flag and the BattleMode of the counted battle.
    /// </summary>
    void IncrementBattlesCount(bool isWin, BattleMode battleMode);
    void IncrementHitsActiveArmor();
    /// <summary>
    /// Quest and achievement counters share the shape id, count, isCounter, with isCounter choosing
    /// how count is applied.
    /// </summary>
    void IncreaseQuestEventCount(string questId, int count, bool isCounter);
    void IncreaseAchievementEventCount(AchievementEventType eventId, int count, bool isCounter);
    /// <summary>
    /// Progress is cached from a lobby battle button, read with GetCachedPlayerProgress and dropped
    /// with ClearCachedPlayerProgress.
    /// </summary>
    void CachePlayerProgress(ButtonBattleItemContextLobby buttonBattleData);
    CachedPlayerProgress GetCachedPlayerProgress();
    void ClearCachedPlayerProgress();
    /// <summary>
    /// The Check methods take no arguments; CheckFirstDeath is the only one that returns a result.
    /// </summary>
    void CheckAwardRanks();
    void CheckAwardMastering();
    void CheckUpdateLeague();
    bool CheckFirstDeath();
    /// <summary>
    /// Paint debit and clear calls exist separately for weapon and armor.
    /// </summary>
    void DebitWeaponPaint();
    void DebitArmoryPaint();
    void ClearArmorPaint();
    void ClearWeaponPaint();
    int GetAllRankPoints();
    int GetCurrentRankLevel();
    int GetCurrentExp();
    float GetRankSliderGUIValue();
    /// <summary>
    /// Overload that takes a level and points and returns the float slider value for the GUI.
    /// </summary>
    float GetRankSliderGUIValue(int lvl, int points);
    int GetNextRankExp();
    int GetNextRankLevel();
    int GetBattlesCount();
    string GetActiveAvatarId();
    /// <summary>
    /// Bought items are found by id, with the armor lookup also naming its parameter idWeapon; the
    /// active items need no id.
    /// </summary>
    CustomPlayerDataArmor GetBoughtPlayerArmor(string idWeapon);
    CustomPlayerDataArmor GetActivePlayerArmor();
    CustomPlayerDataWeapon GetBoughtPlayerWeapon(string idWeapon);
    CustomPlayerDataWeapon GetActivePlayerWeapon();
    /// <summary>
    /// GetMyAwards turns award ids into balance records; in GetListIdMyAwards, clearing defaults to
    /// false.
    /// </summary>
    List<AwardsBalanceData> GetMyAwards(List<string> idMyAwards);
    List<AwardTopData> GetListIdMyAwards(bool clearing = false);
    void GetSavedBattleChoose();
    PlayerBattleChoose GetBattleChoose();
    DailyWinBonusState GetDailyWinBonusState();
    bool IsFirstSession();
    bool IsAwardCup();
    bool IsShowPreStartBattleWindow();
    bool IsEnoughTicketsPreStartBattle();
    bool IsNewRank();
    /// <summary>
    /// Takes a list of outfits, as ApplyOutfits does.
    /// </summary>
    bool IsShowOutfitReplaceWarning(List<string> outfitsList);
    bool IsMaxAnyMastering();
    bool IsLockedContent(string contentId);
    bool IsCheckedAwardsCup();
    void GenerateActionWalletUpdate();
}
