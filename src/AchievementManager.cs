/*
 * Tracks each player's achievement progress against static balance rows, with one row per eventId
 * and level, and pays out level rewards. LoadDataComplete builds the active row list and
 * reconciles the player's saved records with it. It must run before any event or query, since
 * nearly every method reads that list. Gameplay events arrive through CustomEvent, which bumps the
 * player's counter and raises the completed or update event by comparing reward readiness and
 * progress before and after the bump. AwardAchievement credits the next level's rewards locally,
 * then reports the award to the server, whose success callback raises the award event. Progress,
 * level and display queries all resolve rows through GetStaticAchievementData, which clamps the
 * requested level into the valid range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementManager : IAchievementManager, IDisposable
{
    /// <summary>
    /// Lowest level a balance row can have; a player level of 0 means no level is earned yet, so
    /// row lookups at level 0 are clamped up to this value.
    /// </summary>
    public const int MIN_ACHIEVEMENT_LEVEL = 1;

    private INetworkProvider _networkProvider;
    private IPlayerEntity _player;
    private IStaticData _staticData;
    private IResourcesEntity _resources;
    /// <summary>
    /// Balance rows from static data with inactive ones removed, sorted by eventId so the rows of
    /// one eventId sit together; filled by LoadDataComplete and null before it.
    /// </summary>
    private List<AchievementsBalanceData> _activeAchievementsStaticList;
    /// <summary>
    /// Player rank needed before CustomEvent counts any achievement event.
    /// </summary>
    private int _minLevelAchievements;
    /// <summary>
    /// -1 marks the count as not yet computed; GetMaxAchievementsCount fills it on its first call.
    /// </summary>
    private int _maxAchievementsCount = -1;

    #region Interface
    /// <summary>
    /// Each event starts with an empty handler, so it can be raised with no subscribers and without
    /// a null check.
    /// </summary>
    public event Action<IAchievement> ActionCompleteAchievement = a => { };
    public event Action<IAchievement> ActionAwardAchievement = a => { };
    public event Action<IAchievement> ActionUpdateAchievement = a => { };

    public AchievementManager(INetworkProvider networkProvider,
                              IPlayerEntity player,
                              IStaticData staticData,
                              IResourcesEntity resources)
    {
        _networkProvider = networkProvider;
        _player = player;
        _staticData = staticData;
        _resources = resources;

        // Both subscriptions are removed in Dispose; until then the static delegate holds a
        // reference to this instance and keeps routing events to it.
        CustomEventDelegate.ActionCustomEvent += CustomEvent;
        _networkProvider.EventsAgregator.AwardAchievementEvent.ResponseSuccess += OnAwardAchievement;
    }

    public void Dispose()
    {
        CustomEventDelegate.ActionCustomEvent -= CustomEvent;
        _networkProvider.EventsAgregator.AwardAchievementEvent.ResponseSuccess -= OnAwardAchievement;
    }

    /// <summary>
    /// Handles only CEAchievements events; every other custom event type is ignored.
    /// </summary>
    void CustomEvent(CustomEvent cEvent)
    {
        if (cEvent is CEAchievements)
        {
            // Events from players below the rank gate are dropped entirely, not kept for later.
            if (_player.GetCurrentRankLevel() < _minLevelAchievements)
            {
                return;
            }

            var achievementCevent = (CEAchievements) cEvent;
            var eventId = achievementCevent.AchievementEventType;
            var count = achievementCevent.Count;
            var eventIdString = eventId.ToString();
            // Find returns the first row for the eventId; only that row's isActive and isCounter
            // flags are read below.
            var achievementStaticData = _activeAchievementsStaticList.Find(a => a.eventId == eventIdString);

            if (achievementStaticData == null)
            {
                Debug.LogErrorFormat("AchievementManager->CustomEvent. Error: achievementStaticData == null for eventId: {0}", eventIdString);
                return;
            }

            if (!achievementStaticData.isActive)
            {
                return;
            }

            // Once the top level is reached, further events no longer change the counter.
            if (IsDone(eventIdString))
            {
                return;
            }

            var isCounter = achievementStaticData.isCounter;
            // Reward readiness and progress are sampled before the increment so the change it
            // causes can be detected. Example: at level 0 with a requirement of 10, a value of 9
            // before and 10 after flips readiness from false to true and triggers the completed
            // notification.
            var isTakeRewardBeforeProgressUpdate = IsTakeReward(eventIdString);
            var progressBeforeUpdate = GetCurrentProgress(eventIdString);
            // isCounter is passed through to the player entity, which decides how count is applied
            // to the stored value.
            _player.IncreaseAchievementEventCount(eventId, count, isCounter);

            // Completion takes precedence: when readiness has just turned on, only the completed
            // notification fires, not the update, even though progress also changed.
            if (!isTakeRewardBeforeProgressUpdate
                && IsTakeReward(eventIdString))
            {
                NotifyAchievementCompleted(eventIdString);
            }
            else if (progressBeforeUpdate != GetCurrentProgress(eventIdString))
            {
                // Progress changed without making a new level claimable, so listeners get an
                // update carrying a freshly built entity.
                var achievement = GetAchievement(eventIdString);
                NotifyUpdateAchievement(achievement);
            }
        }
    }

    public void AwardAchievement(string eventId)
    {
        // Targets the level after the current one; GetStaticAchievementData clamps it into 1..max
        // level.
        var level = GetCurrentLevel(eventId) + 1;
        var achievementStaticData = GetStaticAchievementData(eventId, level);
        // Currencies and experience are credited locally before the server is told; the false flag
        // on three of the credit calls is passed to the resource entity as is.
        _resources.CreditRealBonus(achievementStaticData.realReward, false);
        _resources.CreditMoneyBonus(achievementStaticData.moneyReward, false);
        _resources.CreditExp(achievementStaticData.expReward);
        _resources.CreditTickets(achievementStaticData.ticketsReward, false);
        // The player entity records the awarded row, and UpdateData then runs with that new state.
        _player.AwardAchievement(achievementStaticData);
        _player.UpdateData();

        Debug.LogFormat("AwardAchievement. eventId: {0}. achievementId: {1}", eventId, achievementStaticData.id);

        // Server request; its success comes back through OnAwardAchievement, which raises
        // ActionAwardAchievement.
        _networkProvider.AwardAchievement(achievementStaticData.id);
    }

    /// <summary>
    /// Builds a fresh entity for each player record on every call. The list is sorted reward-ready
    /// first, then by higher priority, then unfinished before finished, since false sorts before
    /// true.
    /// </summary>
    public List<IAchievement> GetAchievements()
    {
        var achievements = new List<IAchievement>();
        foreach (var achievement in _player.GetData().achievements)
        {
            achievements.Add(new AchievementEntity(achievement.eventId, this));
        }

        achievements = achievements
                       .OrderByDescending(a => a.IsTakeReward())
		               .ThenByDescending(a => a.GetPriority())
                       .ThenBy(a => a.IsDone()).ToList();

        return achievements;
    }

    /// <summary>
    /// Must run after static and player data are loaded and before CustomEvent or any query.
    /// </summary>
    public void LoadDataComplete()
    {
        // Sorting by eventId keeps the rows of one eventId adjacent, which the distinct-eventId
        // loop below depends on.
        _activeAchievementsStaticList = _staticData.GetAchievementsData()
                                                   .OrderBy(a => a.eventId).ToList();
        _activeAchievementsStaticList.RemoveAll(a => !a.isActive);
        _minLevelAchievements = _staticData.GetSettings().player.minLevelAchievements;

        // Player records whose eventId no longer has an active row are dropped. Removal happens on
        // a copy, so the original list can still be enumerated.
        var achievementsData = _player.GetData().achievements.ToList();
        foreach (var achieve in _player.GetData().achievements)
        {
            if (!_activeAchievementsStaticList.Exists(a => a.eventId.Equals(achieve.eventId)))
            {
                achievementsData.RemoveAll(a => a.eventId.Equals(achieve.eventId));
            }
        }
        _player.GetData().achievements = achievementsData;

        // Visits each distinct eventId once by skipping rows equal to the previous id; rows A1,
        // A2, B1 visit A and then B.
        var lastElementEventId = string.Empty;
        foreach (var achie in _activeAchievementsStaticList)
        {
            if (achie.eventId.Equals(lastElementEventId))
            {
                continue;
            }

            lastElementEventId = achie.eventId;

            var playerAchievement = _player.GetData().achievements.Find(f => f.eventId == lastElementEventId);
            if (playerAchievement == null)
            {
                // Missing records start at level 0 with value 0, so every active eventId has a
                // player record after load.
                _player.GetData().AddAchievement(achie.eventId, 0, 0);
            }
            else
            {
                // The saved level is held within 0..max level; a saved level 5 with rows only up
                // to 3 becomes 3.
                playerAchievement.level = Mathf.Clamp(playerAchievement.level, 0, GetMaxLevel(lastElementEventId));
            }
        }
    }

    /// <summary>
    /// Counts rows, so each level counts separately: two eventIds with three levels each give 6.
    /// The count is computed once and reused on later calls.
    /// </summary>
    public int GetMaxAchievementsCount()
    {
        if (_maxAchievementsCount == -1)
        {
            _maxAchievementsCount = 0;
            for (var i = 0; i < _activeAchievementsStaticList.Count; i++)
            {
                _maxAchievementsCount += _activeAchievementsStaticList[i].isActive ? 1 : 0;
            }
        }
        return _maxAchievementsCount;
    }

    /// <summary>
    /// Sums earned levels across records, matching the per-level count of GetMaxAchievementsCount;
    /// levels 2, 0 and 3 give 5.
    /// </summary>
    public int GetCompletedAchievementsCount()
    {
        var completeCount = 0;
        var achievements =
            _player.GetData().achievements.FindAll(a => a.level > 0);
        if (achievements != null && achievements.Count > 0)
        {
            achievements.ForEach(a =>
            {
                completeCount += a.level;
            });
        }

        return completeCount;
    }

    /// <summary>
    /// Reward-ready means progress has met the next level's requirement, a higher level exists and
    /// the achievement is not done. At the top level, level + 1 clamps to the top row, whose level
    /// is not greater, so the result is false. With rows at 10 and 25 events and neither
    /// full-count, a player at level 1 with value 25 has progress 15 against a requirement of 15,
    /// so the result is true.
    /// </summary>
    public bool IsTakeReward(string eventId)
    {
        var currentAchievementData = _player.GetData().GetAchievementData(eventId);
        if (currentAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->IsTakeReward. Error: currentAchievementData == null for eventId: {0}", eventId);
            return false;
        }

        var staticAchivementData = GetStaticAchievementData(eventId, currentAchievementData.level + 1);
        if (staticAchivementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->IsTakeReward. Error: staticAchivementData == null for eventId: {0}", eventId);
            return false;
        }

        return GetCurrentProgress(eventId) >= GetNextLevelProgress(eventId) 
                                            && staticAchivementData.level > currentAchievementData.level
                                            && !IsDone(eventId);
    }

    /// <summary>
    /// Done when the player's level equals the highest level among the active rows, e.g. player
    /// level 3 with rows 1..3.
    /// </summary>
    public bool IsDone(string eventId)
    {
        var playerLevel = _player.GetData().GetAchievementLevel(eventId);

        var achievementsDataList = _activeAchievementsStaticList.FindAll(a => a.eventId == eventId);
        if (achievementsDataList == null)
        {
            Debug.LogErrorFormat("AchievementManager->IsDone. Error: achievementsDataList == null for eventId: {0}", eventId);
            return false;
        }

        achievementsDataList = achievementsDataList.OrderByDescending(a => a.level).ToList();
        return achievementsDataList[0].level == playerLevel;
    }

    /// <summary>
    /// Progress within the current level. At level 0, or when the current level's row is
    /// full-count, it is the raw value. Otherwise it is the value minus the current row's
    /// eventCount, floored at 0: a level 1 row needing 10 with a value of 18 gives 8.
    /// </summary>
    public int GetCurrentProgress(string eventId)
    {
        var playerAchievementData = _player.GetData().GetAchievementData(eventId);
        if (playerAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetCurrentProgress. Error: playerAchievementData == null for eventId: {0}", eventId);
            return 0;
        }

        var prevStaticAchievementData = GetStaticAchievementData(eventId, playerAchievementData.level);
        if (prevStaticAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetCurrentProgress. Error: prevStaticAchievementData == null for eventId: {0}", eventId);
            return 0;
        }

        var progress = playerAchievementData.level == 0 || prevStaticAchievementData.isFullCount ? 
           playerAchievementData.value : (int)Mathf.Clamp(playerAchievementData.value - prevStaticAchievementData.eventCount, 0, float.PositiveInfinity);
        return progress;
    }

    /// <summary>
    /// Requirement for the next level, in the same units as GetCurrentProgress. At level 0 both
    /// lookups clamp to level 1, and at the top level both clamp to the top row; matching ids then
    /// give that row's whole eventCount. Otherwise a full-count next row uses its own eventCount
    /// and other rows use the difference, e.g. 25 - 10 = 15.
    /// </summary>
    public int GetNextLevelProgress(string eventId)
    {
        var playerAchievementData = _player.GetData().GetAchievementData(eventId);
        if (playerAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetCurrentProgress. Error: playerAchievementData == null for eventId: {0}", eventId);
            return 0;
        }

        var staticAchievementData = GetStaticAchievementData(eventId, playerAchievementData.level);
        var nextStaticAchievementData = GetStaticAchievementData(eventId, playerAchievementData.level + 1);

        if (staticAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetCurrentProgress. Error: staticAchievementData == null for eventId: {0}", eventId);
            return 0;
        }
        if (nextStaticAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetCurrentProgress. Error: nextStaticAchievementData == null for eventId: {0}", eventId);
            return 0;
        }

        var nextLevelProgress = nextStaticAchievementData.id.Equals(staticAchievementData.id) ||
                                nextStaticAchievementData.isFullCount ? nextStaticAchievementData.eventCount : nextStaticAchievementData.eventCount - staticAchievementData.eventCount;

        return nextLevelProgress;
    }
    /// <summary>
    /// Highest level among the active rows for the eventId; GetStaticAchievementData uses it as the
    /// clamp ceiling.
    /// </summary>
    public int GetMaxLevel(string eventId)
    {
        var achievementsDataList = _activeAchievementsStaticList.FindAll(a => a.eventId == eventId);
        if (achievementsDataList == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetMaxLevel. Error: achievementsDataList == null for eventId: {0}", eventId);
            return 0;
        }

        return achievementsDataList.Max(a => a.level);
    }

    /// <summary>
    /// The player's stored level, or 0 when no record exists.
    /// </summary>
    public int GetCurrentLevel(string eventId)
    {
        var playerAchievementData = _player.GetData().GetAchievementData(eventId);
        if (playerAchievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetCurrentLevel. Error: playerAchievementData == null for eventId: {0}", eventId);
            return 0;
        }
        return playerAchievementData.level;
    }

    /// <summary>
    /// This and the name, description, icon and priority getters read the row at the player's
    /// current level. Level 0 clamps to level 1, so an unstarted achievement shows its first
    /// level's data.
    /// </summary>
    public string GetAchievementId(string eventId)
    {
        var playerLevel = _player.GetData().GetAchievementLevel(eventId);
        var achievementData = GetStaticAchievementData(eventId, playerLevel);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetAchievementId. Error: achievementData == null for eventId: {0}", eventId);
            return string.Empty;
        }
        return achievementData.id;
    }

    /// <summary>
    /// Unlocks and the four reward getters read the next level's row, clamped to 1..max level. A
    /// player at the top level therefore sees that level's values: at level 3 of 3, the requested 4
    /// clamps to 3.
    /// </summary>
    public List<string> GetAchievementUnlocks(string eventId)
    {
        var maxLevel = GetMaxLevel(eventId);
        var level = GetCurrentLevel(eventId) + 1;
        level = Mathf.Clamp(level, MIN_ACHIEVEMENT_LEVEL, maxLevel);
        var achievementData = GetStaticAchievementData(eventId, level);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetAchievementUnlocks. Error: achievementData == null for eventId: {0}", eventId);
            return null;
        }
        return achievementData.unlocks;
    }

    public string GetName(string eventId)
    {
        var playerLevel = _player.GetData().GetAchievementLevel(eventId);
        var achievementData = GetStaticAchievementData(eventId, playerLevel);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetName. Error: achievementData == null for eventId: {0}", eventId);
            return string.Empty;
        }
        return achievementData.name;
    }

    public string GetDescription(string eventId)
    {
        var playerLevel = _player.GetData().GetAchievementLevel(eventId);
        var achievementData = GetStaticAchievementData(eventId, playerLevel);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetDescription. Error: achievementData == null for eventId: {0}", eventId);
            return string.Empty;
        }
        return achievementData.description;
    }

    public string GetIcon(string eventId)
    {
        var playerLevel = _player.GetData().GetAchievementLevel(eventId);
        var achievementData = GetStaticAchievementData(eventId, playerLevel);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetIcon. Error: achievementData == null for eventId: {0}", eventId);
            return string.Empty;
        }
        return achievementData.icon;
    }

    public int GetPriority(string eventId)
    {
        var playerLevel = _player.GetData().GetAchievementLevel(eventId);
        var achievementData = GetStaticAchievementData(eventId, playerLevel);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetPriority. Error: achievementData == null for eventId: {0}", eventId);
            return 0;
        }
        return achievementData.priority;
    }

    public int GetRewardExp(string eventId)
    {
        var maxLevel = GetMaxLevel(eventId);
        var level = GetCurrentLevel(eventId) + 1;
        level = Mathf.Clamp(level, MIN_ACHIEVEMENT_LEVEL, maxLevel);
        var achievementData = GetStaticAchievementData(eventId, level);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetRewardExp. Error: achievementData == null for eventId: {0}", eventId);
            return 0;
        }
        return achievementData.expReward;
    }

    public int GetRewardMoney(string eventId)
    {
        var maxLevel = GetMaxLevel(eventId);
        var level = GetCurrentLevel(eventId) + 1;
        level = Mathf.Clamp(level,  MIN_ACHIEVEMENT_LEVEL, maxLevel);
        var achievementData = GetStaticAchievementData(eventId, level);

        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetRewardMoney. Error: achievementData == null for eventId: {0}", eventId);
            return 0;
        }
        return achievementData.moneyReward;
    }

    public int GetRewardReal(string eventId)
    {
        var maxLevel = GetMaxLevel(eventId);
        var level = GetCurrentLevel(eventId) + 1;
        level = Mathf.Clamp(level, MIN_ACHIEVEMENT_LEVEL, maxLevel);
        var achievementData = GetStaticAchievementData(eventId, level);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetRewardReal. Error: achievementData == null for eventId: {0}", eventId);
            return 0;
        }
        return achievementData.realReward;
    }

    public int GetRewardTickets(string eventId)
    {
        var maxLevel = GetMaxLevel(eventId);
        var level = GetCurrentLevel(eventId) + 1;
        level = Mathf.Clamp(level, MIN_ACHIEVEMENT_LEVEL, maxLevel);
        var achievementData = GetStaticAchievementData(eventId, level);
        if (achievementData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetRewardTickets. Error: achievementData == null for eventId: {0}", eventId);
            return 0;
        }
        return achievementData.ticketsReward;
    }

    /// <summary>
    /// Builds and sorts the whole list through GetAchievements for each lookup; returns null when
    /// no player record has this eventId.
    /// </summary>
    public IAchievement GetAchievement(string eventId)
    {
        var achievement = GetAchievements().Find(a => a.GetEventId().Equals(eventId));
        if (achievement == null)
        {
            Debug.LogErrorFormat("GetAchievement. Error: achievmeent == null for eventId: {0}", eventId);
            return null;
        }

        return achievement;
    }
    #endregion

    #region Notify
    private void NotifyUpdateAchievement(IAchievement achievement)
    {
        ActionUpdateAchievement(achievement);
    }

    /// <summary>
    /// Server success callback for AwardAchievement. It maps the achievement id back to its row to
    /// find the eventId, lets the player entity check rank awards, then raises the award event.
    /// </summary>
    void OnAwardAchievement(string achievementId)
    {
        var achievementStaticData =
            _activeAchievementsStaticList.Find(a => a.id.Equals(achievementId));
        if (achievementStaticData == null)
        {
            Debug.LogErrorFormat("OnResponseAwardAchievement. Error: achievementStaticData == null for achievementId: {0}", achievementId);
            return;
        }

        Debug.LogFormat("AwardAchievement. id: {0}", achievementId);
        _player.CheckAwardRanks();
        ActionAwardAchievement(GetAchievement(achievementStaticData.eventId));
    }

    /// <summary>
    /// Shows an in-game notice with the localized name, first letter upper-cased, then raises the
    /// completed event; does nothing if no entity exists for the eventId.
    /// </summary>
    private void NotifyAchievementCompleted(string eventId)
    {
        var achievement = GetAchievement(eventId);
        if (achievement != null)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.AchievementDone,
                string.Format("{0}", Utils.GetTextFirstUpper(Localization.CheckKey(achievement.GetName()))),
                string.Empty);
            ActionCompleteAchievement(achievement);
        }
    }
    #endregion

    #region Helper
    /// <summary>
    /// Central row lookup: clamps the level into 1..max level before matching eventId and level, so
    /// callers may pass level 0 or one past the top. Returns null when no row has the clamped
    /// level.
    /// </summary>
    private AchievementsBalanceData GetStaticAchievementData(string eventId, int level)
    {
        var maxLevel = GetMaxLevel(eventId);
        level = Mathf.Clamp(level, MIN_ACHIEVEMENT_LEVEL, maxLevel);
        var achievementStaticData = _activeAchievementsStaticList.Find(a => a.eventId == eventId && a.level == level);
        if (achievementStaticData == null)
        {
            Debug.LogErrorFormat("AchievementManager->GetStaticAchievement. Error: achievementStaticData == null for eventId: {0}. level: {1} ", eventId, level);
            return null;
        }

        return achievementStaticData;
    }

    /// <summary>
    /// Compares the raw counter with the top level row's eventCount, ignoring the current level and
    /// full-count flags.
    /// </summary>
    private bool IsCompleted(string eventId)
    {
        var count = _player.GetData().GetAchievementData(eventId).value;
        var achievementsDataList = _activeAchievementsStaticList.FindAll(a => a.eventId == eventId);
        achievementsDataList = achievementsDataList.OrderByDescending(a => a.level).ToList();

        if (achievementsDataList == null)
        {
            Debug.LogErrorFormat("AchievementManager->IsDone. Error: achievementsDataList == null for eventId: {0}", eventId);
            return false;
        }

        return count >= achievementsDataList[0].eventCount;
    }
    #endregion
}
