/*
 * Read-only view of one achievement: progress toward the next level, its level and maximum, text,
 * reward amounts, reward and completion flags, and a list of unlock strings.
 */
using System.Collections.Generic;

public interface IAchievement {
    int GetCurrentProgress();
    int GetNextLevelProgress();
    int GetMaxLevel();
    int GetLevel();
    string GetName();
    string GetDescription();
    string GetEventId();
    string GetId();
    string GetIcon();
    int GetPriority();
    int GetRewardExp();
    int GetRewardMoney();
    int GetRewardReal();
    int GetRewardTickets();
    bool IsTakeReward();
    bool IsDone();
    List<string> GetUnlocks();
}
