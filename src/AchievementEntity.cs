using System.Collections.Generic;

/// <summary>
/// A thin view over AchievementManager. It holds only the event id, and every value is read live,
/// so it reflects progress counted after it was built.
/// </summary>
public class AchievementEntity : IAchievement
{
    private string _eventId;
    private IAchievementManager _achievementManager;

    public AchievementEntity(string eventId, IAchievementManager achievementManager)
    {
        _eventId = eventId;
        _achievementManager = achievementManager;
    }
    public int GetCurrentProgress()
    {
        return _achievementManager.GetCurrentProgress(_eventId);
    }
    public int GetNextLevelProgress()
    {
        return _achievementManager.GetNextLevelProgress(_eventId);
    }
    public int GetMaxLevel()
    {
        return _achievementManager.GetMaxLevel(_eventId);
    }
    /// <summary>
    /// The level already claimed, 0 before the first reward.
    /// </summary>
    public int GetLevel()
    {
        return _achievementManager.GetCurrentLevel(_eventId);
    }
    public string GetName()
    {
        return _achievementManager.GetName(_eventId);
    }
    public string GetDescription()
    {
        return _achievementManager.GetDescription(_eventId);
    }
    public string GetEventId()
    {
        return _eventId;
    }
    /// <summary>
    /// The id of the balance row for the claimed level (the level 1 row before the first reward).
    /// </summary>
    public string GetId()
    {
        return _achievementManager.GetAchievementId(_eventId);
    }
    public string GetIcon()
    {
        return _achievementManager.GetIcon(_eventId);
    }
    public int GetPriority()
    {
        return _achievementManager.GetPriority(_eventId);
    }
    public int GetRewardExp()
    {
        return _achievementManager.GetRewardExp(_eventId);
    }
    public int GetRewardMoney()
    {
        return _achievementManager.GetRewardMoney(_eventId);
    }
    public int GetRewardReal()
    {
        return _achievementManager.GetRewardReal(_eventId);
    }
    public int GetRewardTickets()
    {
        return _achievementManager.GetRewardTickets(_eventId);
    }
    public bool IsTakeReward()
    {
        return _achievementManager.IsTakeReward(_eventId);
    }
    public bool IsDone()
    {
        return _achievementManager.IsDone(_eventId);
    }
    public List<string> GetUnlocks()
    {
        return _achievementManager.GetAchievementUnlocks(_eventId);
    }
}
