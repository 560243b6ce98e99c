/*
 * Disposable achievement manager contract. Three events each hand over the IAchievement that was
 * completed, awarded or updated. Nearly every query takes an event id string and mirrors an
 * IAchievement getter, so callers can read one achievement without fetching the object first.
 */
using System;
using System.Collections.Generic;

public interface IAchievementManager : IDisposable {
    event Action<IAchievement> ActionCompleteAchievement;
    event Action<IAchievement> ActionAwardAchievement;
    event Action<IAchievement> ActionUpdateAchievement;
    /// <summary>
    /// Keyed by event id, like the other per-achievement methods here.
    /// </summary>
    void AwardAchievement(string eventId);
    List<IAchievement> GetAchievements();
    IAchievement GetAchievement(string eventId);
    void LoadDataComplete();
    int GetCurrentProgress(string eventId);
    int GetNextLevelProgress(string eventId);
    int GetMaxLevel(string eventId);
    int GetCurrentLevel(string eventId);
    string GetName(string eventId);
    string GetDescription(string eventId);
    string GetAchievementId(string eventId);
    List<string> GetAchievementUnlocks(string eventId);
    string GetIcon(string eventId);
    int GetPriority(string eventId);
    int GetRewardExp(string eventId);
    int GetRewardMoney(string eventId);
    int GetRewardReal(string eventId);
    int GetRewardTickets(string eventId);
    bool IsTakeReward(string eventId);
    bool IsDone(string eventId);

    /// <summary>
    /// These counts take no event id, unlike the other queries.
    /// </summary>
    int GetMaxAchievementsCount();
    int GetCompletedAchievementsCount();
}
