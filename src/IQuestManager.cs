/*
 * Quest manager contract: it serves IQuest objects and per-id lookups of quest fields, awards a
 * quest by id, and raises events when a quest completes, is awarded or updates, and when the list
 * refreshes.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

public interface IQuestManager : IDisposable
{
    event Action<IQuest> ActionCompleteQuest;
    event Action<IQuest> ActionAwardQuest;
    event Action<IQuest> ActionUpdateQuest;

    void LoadDataComplete();
    /// <summary>
    /// Awards by quest id; ActionAwardQuest carries the IQuest.
    /// </summary>
    void AwardQuest(string questId);

    event Action ActionRefreshQuests;

    List<IQuest> GetQuests();

    /// <summary>
    /// The per-id getters mirror IQuest's members; some parameters are named eventId and others id,
    /// as they stand.
    /// </summary>
    string GetName(string id);
    string GetDescription(string id);
    string GetIcon(string id);
    int GetPriority(string id);
    int GetRewardExp(string id);
    int GetRewardMoney(string id);
    int GetRewardReal(string id);
    int GetRewardTickets(string id);
    int GetEventCount(string id);
    bool IsTakeReward(string id);
    bool IsDone(string eventId);
    int GetLevel(string id);
    int GetMaxLevel(string eventId);
    int GetCurrentLevelValue(string id);
    int GetNextLevelValue(string eventId);
    /// <summary>
    /// The meta-quest values take no id, unlike the other level getters.
    /// </summary>
    int GetMetaQuestCurrentLevelValue();
    int GetMetaQuestNextLevelValue();

    int GetCurrentLevel(string eventId);
}
