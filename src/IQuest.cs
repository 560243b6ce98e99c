/// <summary>
/// Read-only view of one quest: id and texts, priority, four reward amounts, event id and count,
/// done and reward flags, and level progress.
/// </summary>
public interface IQuest
{
    string GetId();
    string GetIcon();
    string GetName();
    string GetDescription();
    int GetPriority();
    int GetRewardExp();
    int GetRewardMoney();
    int GetRewardReal();
    int GetRewardTickets();
    string GetEventId();
    int GetEventCount();
    bool IsTakeReward();
    bool IsDone();
    int GetMaxLevel();
    int GetCurrentLevelValue();
    int GetNextLevelValue();
    int GetCurrentLevel();
}
