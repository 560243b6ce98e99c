/*
 * Wraps one quest id and its event id and answers most queries by delegating to the quest manager,
 * so it holds no progress of its own and reflects the manager's current data on each call. Most
 * calls pass the quest id. IsDone, GetCurrentLevel, GetMaxLevel and GetNextLevelValue pass the
 * event id. The meta event switches the two level-value queries to the manager's meta methods.
 */
using System;

public class QuestEntity : IQuest
{
    private string _id;
    private string _eventId;
    private IQuestManager _questManager;

    private bool _isMetaQuest;

    public QuestEntity(string id, string eventId, IQuestManager questManager)
    {
        _id = id;
        _eventId = eventId;
        _questManager = questManager;

        // Computed once from the event id; a null event id throws here.
        _isMetaQuest = eventId.Equals(QuestEventType.META.ToString());
    }
    public string GetId()
    {
        return _id;
    }
    public string GetIcon()
    {
        return _questManager.GetIcon(_id);
    }
    public int GetPriority()
    {
        return _questManager.GetPriority(_id);
    }
    public int GetRewardExp()
    {
        return _questManager.GetRewardExp(_id);
    }
    public int GetRewardMoney()
    {
        return _questManager.GetRewardMoney(_id);
    }
    public int GetRewardReal()
    {
        return _questManager.GetRewardReal(_id);
    }
    public int GetRewardTickets()
    {
        return _questManager.GetRewardTickets(_id);
    }
    public string GetEventId()
    {
        return _eventId;
    }
    public int GetEventCount()
    {
        return _questManager.GetEventCount(_id);
    }
    public bool IsTakeReward()
    {
        return _questManager.IsTakeReward(_id);
    }
    public bool IsDone()
    {
        return _questManager.IsDone(_eventId);
    }
    public string GetName()
    {
        return _questManager.GetName(_id);
    }
    public string GetDescription()
    {
        return _questManager.GetDescription(_id);
    }
    /// <summary>
    /// For meta quests, progress is measured within the active meta level rather than read as the
    /// raw value stored for this id.
    /// </summary>
    public int GetCurrentLevelValue()
    {
        return _isMetaQuest ?
            _questManager.GetMetaQuestCurrentLevelValue()
            : _questManager.GetCurrentLevelValue(_id);
    }
    public int GetCurrentLevel()
    {
        return _questManager.GetCurrentLevel(_eventId);
    }
    public int GetMaxLevel()
    {
        return _questManager.GetMaxLevel(_eventId);
    }
    public int GetNextLevelValue()
    {
        return _isMetaQuest ?
            _questManager.GetMetaQuestNextLevelValue()
            : _questManager.GetNextLevelValue(_eventId);
    }
}
