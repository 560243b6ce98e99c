/*
 * Tracks daily quest chains: each event name has static quests at levels 1..max, and the player's
 * records say which are active, how far they have progressed and whether they are awarded.
 * LoadDataComplete loads the static list and registers handlers once. The server's quest list
 * arrives in OnGetDailyQuests, game events raise progress in CustomEvent, and AwardQuest credits
 * rewards and asks the server, whose answer in OnAwardDailyQuest activates the next level.
 * QuestEntity objects call back into the public getters, and a one-second tick refetches quests
 * after the server timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestManager : IQuestManager, IDisposable
{
	/// <summary>
	/// Each event starts with an empty handler, so Invoke works when nobody listens.
	/// </summary>
	public event Action<IQuest> ActionCompleteQuest = quest => { };
	public event Action<IQuest> ActionAwardQuest = quest => { };
	public event Action<IQuest> ActionUpdateQuest = quest => { };
	public event Action ActionRefreshQuests = () => { };
	
	private INetworkProvider _networkProvider;
	private IPlayerEntity _player;
	private IStaticData _staticData;
	private IResourcesEntity _resources;
	private ITickable _timerEntity;
	
	private List<QuestsBalanceData> _questsStaticList = new List<QuestsBalanceData>();
	private int _minLevelDailyQuests;
	/// <summary>
	/// Makes repeat calls of LoadDataComplete reload data without subscribing the same handlers
	/// twice.
	/// </summary>
	private bool _isRegisteredEvents;
	/// <summary>
	/// Stays false until the first server list arrives; GetQuests returns nothing before then.
	/// </summary>
	private bool _isInitedDailyQuests;

	/// <summary>
	/// A value of -1 means no refresh is pending, and OnTickOneSecond ignores it.
	/// </summary>
	private long _questTimeoutTimestamp = -1;
	
	public QuestManager(INetworkProvider networkProvider,
		IPlayerEntity player,
		IStaticData staticData,
		IResourcesEntity resources)
	{
		_networkProvider = networkProvider;
		_player = player;
		_staticData = staticData;
		_resources = resources;
		_timerEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Timers;
	}
	
	/// <summary>
	/// Removing a handler that was never added has no effect, so this works whether or not
	/// LoadDataComplete registered anything.
	/// </summary>
	public void Dispose()
	{
		CustomEventDelegate.ActionCustomEvent -= CustomEvent;
		_networkProvider.EventsAgregator.GetDailyQuestsEvent.ResponseSuccess -= OnGetDailyQuests;
		_networkProvider.EventsAgregator.AwardDailyQuestEvent.ResponseSuccess -= OnAwardDailyQuest;
		_timerEntity.ActionTickOneSecond -= OnTickOneSecond;
		_player.ActionAwardRank -= OnAwardRankLevel;
	}
	
	/// <summary>
	/// Only quest events count, and only for players at or above the daily-quest rank who hold a
	/// record for that event name. Progress goes to the currently shown quest of the event, and
	/// nothing changes once the event's top level is awarded.
	/// </summary>
	private void CustomEvent(CustomEvent cEvent)
	{
		if (cEvent is CEQuests)
		{
			if (_player.GetCurrentRankLevel() < _minLevelDailyQuests)
				return;
			
			var cEventQuest = cEvent as CEQuests;
			var questEventType = cEventQuest.QuestEventType;
			var eventIdString = questEventType.ToString();
			if (!_player.GetData().dailyQuests.Exists(q => q.eventName.Equals(eventIdString)))
				return;
			
			var count = cEventQuest.Count;
			var quest = GetQuest(eventIdString);
			var playerQuestData = _player.GetData().dailyQuests.Find(q => q.id.Equals(quest.GetId()));
			var questId = playerQuestData.id;
			var staticQuestData = _questsStaticList.Find(q => q.id == questId);
			
			Debug.LogFormat("CustomEvent->QuestManager. questId: {0}. count: {1}",
				questId,
				count);
			
			if (IsDone(eventIdString))
				return;

			var isCounter = staticQuestData.isCounter;
			var isTakeReward = IsTakeReward(questId);
			var currentCount = GetCurrentValue(questId);
			_player.IncreaseQuestEventCount(questId, count, isCounter);
			var nextCount = GetCurrentValue(questId);

			Debug.LogFormat("CustomEvent->QuestManager. count: {0}. nextCount: {1}. isCounter: {2}. isTakeReward: {3}",
				currentCount,
				nextCount,
				isCounter,
				isTakeReward);
			
			// The completion notice fires only when this increase makes the reward claimable for
			// the first time; otherwise an update is sent only if the value actually changed.
			if (!isTakeReward && IsTakeReward(questId))
				NotifyQuestCompleted(eventIdString);
			else if (currentCount != nextCount)
				NotifyUpdateQuest(quest);
		}
	}
	
	/// <summary>
	/// Static data is reloaded on every call, and quests are requested only when the player's rank
	/// already allows them.
	/// </summary>
	public void LoadDataComplete() {
		_questsStaticList = _staticData.GetQuestsData().ToList();
		_minLevelDailyQuests = _staticData.GetSettings().player.minLevelDailyQuests;
		
		if (_player.GetCurrentRankLevel() >= _minLevelDailyQuests)
			_networkProvider.GetDailyQuests();
		
		if (_isRegisteredEvents)
			return;
		_isRegisteredEvents = true;
		
		CustomEventDelegate.ActionCustomEvent += CustomEvent;
		_networkProvider.EventsAgregator.GetDailyQuestsEvent.ResponseSuccess += OnGetDailyQuests;
		_networkProvider.EventsAgregator.AwardDailyQuestEvent.ResponseSuccess += OnAwardDailyQuest;
		_timerEntity.ActionTickOneSecond += OnTickOneSecond;
		_player.ActionAwardRank += OnAwardRankLevel;
	}
	
	/// <summary>
	/// Rewards are computed from the player's current rank and credited locally before the server
	/// is told. The server's success reply then runs OnAwardDailyQuest.
	/// </summary>
	public void AwardQuest(string questId)
	{
		var staticQuestData = _questsStaticList.Find(q => q.id == questId);	
		
		_resources.CreditRealBonus(GetRewardReal(questId), false);
		_resources.CreditMoneyBonus(GetRewardMoney(questId), false);
		_resources.CreditExp(GetRewardExp(questId));
		_resources.CreditTickets(GetRewardTickets(questId), false);
		_player.UpdateData();	
		
		Debug.LogFormat("AwardQuest. eventId: {0}. questId: {1}",
			staticQuestData.eventName,
			questId);
		
		_networkProvider.AwardDailyQuest(questId);
	}
	
	/// <summary>
	/// Until the first server list arrives, and while that list is empty, this is empty, so the [0]
	/// index below always has an entry.
	/// </summary>
	public List<IQuest> GetQuests()
	{
		var questList = new List<IQuest>();

		if (!_isInitedDailyQuests || _player.GetData().dailyQuests.Count == 0)
			return questList;
		
		// Sorting by event name puts all records of one event next to each other, so the loop can
		// keep only the first active record per event. For example, with records A1 (inactive), A2
		// (active) and B1 (inactive), only A2 is added here.
		var actualDailyQuests = _player.GetData().dailyQuests.OrderBy(q => q.eventName).ToList();
		
		var _lastQuestEventName = actualDailyQuests[0].eventName;
		var activeQuestIsAdded = false;
		foreach (var playerQuestData in actualDailyQuests)
		{
			var questEventName = playerQuestData.eventName;
			if (_lastQuestEventName.Equals(questEventName) && activeQuestIsAdded)
				continue;
				
			if (!_lastQuestEventName.Equals(questEventName))
				activeQuestIsAdded = false;
				
			if (playerQuestData.isActive)
			{
				questList.Add(new QuestEntity(playerQuestData.id, questEventName, this));
				activeQuestIsAdded = true;
			}
			
			_lastQuestEventName = playerQuestData.eventName;
		}

		// remove all actual player quest
		foreach (var playerQuestData in questList)
		{
			// Drops every record of an event that already has an active quest; in the example, A1
			// and A2 go and only B1 stays.
			actualDailyQuests.RemoveAll(q => q.eventName.Equals(playerQuestData.GetEventId()));
		}

		//  get distinct eventNames, for player which not has completed single quests
		var distinctEventsNames = actualDailyQuests.Select(q => q.eventName).Distinct().ToList();
		// Each remaining event has no active record, so it is shown through its highest-level
		// static quest; in the example, B is added at its max level.
		foreach (var questEventName in distinctEventsNames)
		{
			var maxLevel = GetMaxLevel(questEventName);
			var questData = _questsStaticList.Find(q =>
				q.eventName.Equals(questEventName) &&
				q.level == maxLevel);
			questList.Add(new QuestEntity(questData.id, questEventName, this));
		}

		return questList;
	}
	
	/// <summary>
	/// The reward is claimable when progress has reached the quest's event count and it has not
	/// been awarded yet. For example, value 5 with event count 5 gives true, and value 4 gives
	/// false.
	/// </summary>
	public bool IsTakeReward(string id)
	{
		var playerData = _player.GetData().dailyQuests.Find(f => f.id == id);
		var staticData = _questsStaticList.Find(f => f.id == id);
		return playerData.value >= staticData.eventCount && !playerData.isAwarded;
	}
	
	/// <summary>
	/// An event chain counts as done only when the player's record for its highest-level static
	/// quest exists and is awarded.
	/// </summary>
	public bool IsDone(string eventId)
	{
		var staticQuestsGroupList = _questsStaticList.FindAll(q => q.eventName.Equals(eventId));
		var maxLevelQuestData = staticQuestsGroupList.Find(q => q.level == staticQuestsGroupList.Max(qG => qG.level));
		var playerQuestData = _player.GetData().dailyQuests.Find(q => q.id.Equals(maxLevelQuestData.id));
		return playerQuestData != null && playerQuestData.isAwarded;
	}
	
	/// <summary>
	/// This getter and the ones below log an error and return an empty string or 0 for an id
	/// missing from the static list.
	/// </summary>
	public string GetName(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetName. Error: questData == null for id: {0}", id);
			return string.Empty;
		}

		return questData.name;
	}
	
	public string GetDescription(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetDescription. Error: questData == null for id: {0}", id);
			return string.Empty;
		}
		return questData.description;
	}
	
	public string GetIcon(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetIcon. Error: questData == null for id: {0}", id);
			return string.Empty;
		}
		return questData.icon;
	}
	
	public int GetPriority(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetPriority. Error: questData == null for id: {0}", id);
			return 0;
		}
		return questData.priority;
	}
	
	/// <summary>
	/// Each reward is scaled by the current rank's battleMoneyMultiplier. Experience, money and
	/// tickets are then rounded by GetRewardCount, while real currency uses GetGoldRewarCount.
	/// </summary>
	public int GetRewardExp(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardExp. Error: questData == null for id: {0}", id);
			return 0;
		}
		
		var currentPlayerRank = _player.GetCurrentRankLevel();
		var rankData = _staticData.GetRanksDataFromLvl(currentPlayerRank);
		if (rankData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardExp. Error: rankData == null for id: {0}. ranklevel: {1}",
				id, currentPlayerRank);
			return 0;
		}
		
		return GetRewardCount(questData.expReward, rankData.battleMoneyMultiplier);
	}

	public int GetRewardMoney(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardMoney. Error: questData == null for id: {0}", id);
			return 0;
		}
		
		var currentPlayerRank = _player.GetCurrentRankLevel();
		var rankData = _staticData.GetRanksDataFromLvl(currentPlayerRank);
		if (rankData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardMoney. Error: rankData == null for id: {0}. ranklevel: {1}",
				id, currentPlayerRank);
			return 0;
		}
		
		return GetRewardCount(questData.moneyReward, rankData.battleMoneyMultiplier);
	}
	
	public int GetRewardReal(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardReal. Error: questData == null for id: {0}", id);
			return 0;
		}
		
		var currentPlayerRank = _player.GetCurrentRankLevel();
		var rankData = _staticData.GetRanksDataFromLvl(currentPlayerRank);
		if (rankData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardReal. Error: rankData == null for id: {0}. ranklevel: {1}",
				id, currentPlayerRank);
			return 0;
		}
		
		return GetGoldRewarCount(questData.realReward, rankData.battleMoneyMultiplier);
	}
	
	public int GetRewardTickets(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardTickets. Error: questData == null for id: {0}", id);
			return 0;
		}
		
		var currentPlayerRank = _player.GetCurrentRankLevel();
		var rankData = _staticData.GetRanksDataFromLvl(currentPlayerRank);
		if (rankData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetRewardTickets. Error: rankData == null for id: {0}. ranklevel: {1}",
				id, currentPlayerRank);
			return 0;
		}
		
		return GetRewardCount(questData.ticketsReward, rankData.battleMoneyMultiplier);
	}
	
	public int GetEventCount(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetEventCount. Error: questData == null for id: {0}",
				id);
			return 0;
		}
		
		return questData.eventCount;
	}
	
	public int GetLevel(string id)
	{
		var questData = _questsStaticList.Find(q => q.id == id);
		if (questData == null)
		{
			Debug.LogErrorFormat("QuestManager->GetLevel. Error: questData == null for id: {0}",
				id);
			return 0;
		}
		
		return questData.level;
	}
	
	/// <summary>
	/// Returns 0 when the static list has no quests for the event.
	/// </summary>
	public int GetMaxLevel(string eventId)
	{
		var questDataList = _questsStaticList.FindAll(q => q.eventName.Equals(eventId));
		if (questDataList == null || questDataList.Count == 0)
		{
			Debug.LogErrorFormat("QuestManager->GetMaxLevel. Error: questData == null for eventId: {0}", eventId);
			return 0;
		}
		return questDataList.Max(q => q.level);
	}

	public int GetCurrentLevelValue(string id)
	{
		var currentValue = GetCurrentValue(id);
		return currentValue;	
	}
	
	/// <summary>
	/// Returns the event count of the level after the awarded ones, or of the top level once all
	/// are awarded. With 3 levels and 1 awarded, this is level 2's count. Max throws if the event
	/// has no static quests.
	/// </summary>
	public int GetNextLevelValue(string eventId)
	{
		var questDatas = _questsStaticList.FindAll(q => q.eventName.Equals(eventId));
		var maxLvl = questDatas.Max(qG => qG.level);
		var currentLevel = GetCurrentLevel(eventId);
		var isMaxLevelEvent = currentLevel == maxLvl;
		var nextLevel = isMaxLevelEvent ? currentLevel : currentLevel + 1;
		var staticQuestData = questDatas.Find(q => q.level == nextLevel);
		
		return staticQuestData.eventCount;
	}
	
	/// <summary>
	/// Meta values are cumulative across levels, so the previous level's event count is subtracted.
	/// For example, at level 2 with a value of 14 and a level-1 count of 10, the result is 4.
	/// Returns -1 when no meta quest is active.
	/// </summary>
	public int GetMetaQuestCurrentLevelValue()
	{
		var eventId = QuestEventType.META.ToString();
		var currentMetaQuest = _player.GetData().dailyQuests.Find(q => q.eventName.Equals(eventId) && q.isActive);
		int value = 0;
		if (currentMetaQuest == null)
		{
			Debug.LogErrorFormat("GetMetaQuestCurrentLevelValue. Error: current meta quest == null.");
			return -1;
		}
		var currentMetaQuestStatic = _questsStaticList.Find(q => q.id.Equals(currentMetaQuest.id));
		var currentLevel = currentMetaQuestStatic.level;
		if (currentLevel == 1)
			value = currentMetaQuest.value;
		else
		{
			var previosLevelMetaQuestData = _questsStaticList.Find(q => q.eventName.Equals(eventId) &&
				q.level == currentLevel - 1);
			
			value = currentMetaQuest.value - previosLevelMetaQuestData.eventCount;
		}
		
		return value;
	}

	/// <summary>
	/// Gives the size of the active meta level. For example, a level-2 count of 25 minus a level-1
	/// count of 10 gives 15.
	/// </summary>
	public int GetMetaQuestNextLevelValue()
	{
		var eventId = QuestEventType.META.ToString();
		var currentMetaQuest = _player.GetData().dailyQuests.Find(q => q.eventName.Equals(eventId) && q.isActive);
		int value = 0;
		if (currentMetaQuest == null)
		{
			Debug.LogErrorFormat("GetMetaQuestCurrentLevelValue. Error: current meta quest == null.");
			return -1;
		}
		var currentMetaQuestData = _questsStaticList.Find(q => q.id.Equals(currentMetaQuest.id));
		var currentLevel = currentMetaQuestData.level;
		
		if (currentLevel == 1)
			value = currentMetaQuestData.eventCount;
		else
		{
			var previosLevelMetaQuestData = _questsStaticList.Find(q => q.eventName.Equals(eventId) &&
				q.level == currentLevel - 1);
			value = currentMetaQuestData.eventCount - previosLevelMetaQuestData.eventCount;
		}
		
		return value;
	}
	
	/// <summary>
	/// The level is the number of awarded records for the event, so 0 means none are awarded yet.
	/// </summary>
	public int GetCurrentLevel(string eventId)
	{
		var playerQuestList = _player.GetData().dailyQuests.FindAll(q => q.eventName.Equals(eventId));
		var countAwardedQuests = playerQuestList.Count(q => q.isAwarded);
		return countAwardedQuests;
	}

	/// <summary>
	/// Rounds to a step that grows with the length of the printed value: 10 raised to (length - 4),
	/// but never below 10. For example, 1851 has four characters, so the step is 10 and the result
	/// is 1850. The value 123456 has six characters, so the step is 100 and the result is 123500.
	/// Math.Round rounds exact halves to the even neighbour.
	/// </summary>
	private int GetRewardCount(int value, float multiply)
	{
		var actualValue = Utils.Round(value * multiply, 2);
		var roundDividor = Math.Max((int)Math.Pow(10, actualValue.ToString().Length - 4), 10);
		var result = (int)(Math.Round(actualValue / roundDividor) * roundDividor);
		return result;
	}
	
	private int GetGoldRewarCount(int value, float multiply)
	{
		var actualValue = Utils.Round(value * multiply, 2);
		var result = (int)Math.Round(actualValue);
		return result;
	}
	
	/// <summary>
	/// Quests are fetched only when the player reaches exactly the minimum rank; other rank-ups do
	/// nothing here.
	/// </summary>
	private void OnAwardRankLevel(RanksBalanceData rankData)
	{
		if (rankData.lvl == _minLevelDailyQuests)
			_networkProvider.GetDailyQuests();
	}

	private int GetCurrentValue(string id)
	{
		var playerData = _player.GetData().dailyQuests.Find(f => f.id == id);
		return playerData.value;
	}
	
	private void NotifyUpdateQuest(IQuest quest)
	{
		Debug.LogFormat("NotifyUpdateQuest. questId: {0}",
			quest.GetId());
		ActionUpdateQuest.Invoke(quest);
	}
	
	/// <summary>
	/// Server records carry no event name, so it is copied from the static quest with the same id
	/// before the records are stored.
	/// </summary>
	private void OnGetDailyQuests(List<QuestDeserializeData> questsList, long questTimeoutTimestamp)
	{
		questsList.ForEach(q =>
		{
			var staticData = _questsStaticList.Find(qStatic => qStatic.id == q.id);
			q.eventName = staticData.eventName;
		});
		_player.SetupQuests(questsList, questTimeoutTimestamp);
		
		_questTimeoutTimestamp = questTimeoutTimestamp;
		
		_isInitedDailyQuests = true;
		ActionRefreshQuests.Invoke();
	}
	
	/// <summary>
	/// The quest is looked up among the shown quests, so an id that is not currently shown is
	/// rejected.
	/// </summary>
	private void OnAwardDailyQuest(string questId)
	{
		var questData = GetQuests().Find(q => q.GetId() == questId);
		if (questData == null)
		{
			Debug.LogErrorFormat("OnAwardDailyQuest. Error: quest == null for questId: {0}", questId);
			return;
		}
		
		_player.SetQuestAwarded(questId);
		var eventId = questData.GetEventId();
		var isMetaQuest = eventId.Equals(QuestEventType.META.ToString());
		// Counted after SetQuestAwarded, so it already includes this award; after awarding level 1
		// the count is 1 and level 2 becomes active.
		var currentLevel = GetCurrentLevel(eventId);
		var maxLevel = GetMaxLevel(eventId);

		Debug.LogFormat("OnAwardDailyQuest. questId: {0}. eventId: {1}. currentLevel: {2}. maxLevel: {3}",
			questId,
			eventId,
			currentLevel,
			maxLevel);
		
		if (currentLevel < maxLevel)
		{
			var nextLevel = currentLevel + 1;
			var nextEventId = _questsStaticList.Find(q =>
				q.level == nextLevel &&
				q.eventName.Equals(eventId)).id;

			// A new meta level starts with the awarded level's event count, matching the
			// cumulative meta values read in GetMetaQuestCurrentLevelValue.
			var increaseEventCount = isMetaQuest ? _questsStaticList.Find(qData => qData.id.Equals(questId)).eventCount : 0;
			
			_player.SetQuestActive(nextEventId, increaseEventCount);
		}
		
		_player.CheckAwardRanks();
		
		// Each non-meta award counts as progress for the meta quest through CustomEvent.
		if (!isMetaQuest)
			CustomEventDelegate.OnEvent(new CEQuests { QuestEventType = QuestEventType.META });
		
		ActionAwardQuest.Invoke(questData);
	}
	
	/// <summary>
	/// After the server timeout passes, with the lobby active and the rank high enough, one refetch
	/// is sent. The timestamp is then reset to -1 so no further request goes out until
	/// OnGetDailyQuests stores a new timeout.
	/// </summary>
	private void OnTickOneSecond()
	{
		if (_questTimeoutTimestamp < 0)
			return;
		
		if (_timerEntity.GetServerTimeSeconds() > _questTimeoutTimestamp &&
			_networkProvider.IsLobbyRoomActive() &&
			_player.GetCurrentRankLevel() >= _minLevelDailyQuests)
		{
			_networkProvider.GetDailyQuests();
			_questTimeoutTimestamp = -1;
		}
	}
	
	/// <summary>
	/// Shows the done notice, then sends the update before the completion event.
	/// </summary>
	private void NotifyQuestCompleted(string eventId)
	{
		var questData = GetQuest(eventId);
		Debug.LogFormat("NotifyQuestCompleted. eventId: {0}",
			eventId);
		if (questData != null)
		{
			MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.DailyQuestDone, Localization.CheckKey("TK_DONE_NAME"), string.Empty);
			NotifyUpdateQuest(questData);
			ActionCompleteQuest.Invoke(questData);
		}
	}
	
	/// <summary>
	/// Rebuilds the whole quest list from GetQuests on each call; it returns null when no shown
	/// quest has this event id.
	/// </summary>
	private IQuest GetQuest(string eventId)
	{
		var questData = GetQuests().Find(a => a.GetEventId().Equals(eventId));
		if (questData == null)
		{
			Debug.LogErrorFormat("GetQuest. Error: quest == null for eventId: {0}",
				eventId);
			return null;
		}
		return questData;
	}
}
