/*
 * Queues and displays one-time lobby story screens. Player events for new mastering and rank
 * awards are only recorded in fields, and the work happens when the in-battle button handler runs.
 * That handler checks first-show, new-location, mastering and battle-count conditions in that
 * order, writes PlayerPrefsX flags so most stories appear once, switches the lobby to the story
 * state and appends story types to _queueShow. The last queued story is displayed first, and each
 * window close hides it and shows the next. When the queue empties, all story flags are cleared,
 * ActionStoryClosed fires and the lobby returns to the in-battle state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StoryController : MonoBehaviour
{
	/// <summary>
	/// Latest mastering reported by the player's ActionNewMastering event, held until the next
	/// button click so CheckNewMastering can consume it and then clear it. If several arrive in
	/// between, only the last one is kept.
	/// </summary>
	RoomsBalanceData _newMastering;

	/// <summary>
	/// Minimum battle count on a location's level-MAX_MASTERING map before that location's final
	/// story is queued. Each location needs two more than the previous one, from 5 for military up
	/// to 13 for torgo.
	/// </summary>
	const int COUNT_BATTLE_SHOW_FINAL_STORY_military = 5;
	const int COUNT_BATTLE_SHOW_FINAL_STORY_east = 7;
	const int COUNT_BATTLE_SHOW_FINAL_STORY_port = 9;
	const int COUNT_BATTLE_SHOW_FINAL_STORY_factory = 11;
	const int COUNT_BATTLE_SHOW_FINAL_STORY_torgo = 13;
	/// <summary>
	/// Value that the stored "finalCountBattle" PlayerPrefsX entry must reach, after all five
	/// location finals are flagged, before finalAllStory is queued.
	/// </summary>
	const int COUNT_BATTLE_SHOW_FINAL_STORY = 2;
	/// <summary>
	/// Mastering level passed to GetIDMapForMastering to pick the map whose battle count
	/// ChekBattleCount reads.
	/// </summary>
	const int MAX_MASTERING = 3;

	/// <summary>
	/// Pending stories, used as a stack: the last element is the one displayed, and StoryClose
	/// removes the closed type before revealing the new last one. Created in Start and emptied by
	/// HideAll.
	/// </summary>
	List<EStoreEvents> _queueShow;
	/// <summary>
	/// Raised by CloseAll after every story flag has been cleared. It starts as an empty delegate
	/// so the invocation works with no subscribers.
	/// </summary>
	public System.Action ActionStoryClosed = () => { };
	/// <summary>
	/// Set by the rank-award event and reset by CheckNewLocation, so a new-location story is looked
	/// for at most once per award.
	/// </summary>
	bool _isAwardRank = false;

	/// <summary>
	/// Subscriptions are made here, before Start runs, and each one is mirrored by an
	/// unsubscription in OnDestroy.
	/// </summary>
	void Awake()
	{
		GameEnvironment.Instance.Player.ActionNewMastering += NewMastering;
		GameEnvironment.Instance.Player.ActionAwardRank += OnAwardRank;

		LobbySceneManager.Instance.ActionClickButtonBattleContextEnable += ButtonInBattle_Click;

		LobbySceneManager.Instance.ActionStoryWindowClose += StoryClose;
		LobbySceneManager.Instance.ActionStoryWindowOpen += StoryOpen;

		LobbySceneManager.Instance.ActionStoryContentUload += ContextUnload;
	}

	void Start()
	{
		_queueShow = new List<EStoreEvents>();

		// Resets every story flag and the skip button so nothing left over from the scene setup
		// stays visible.
		HideAll();
	}

	/// <summary>
	/// The singletons may already be gone when this object is destroyed, so each block of
	/// unsubscriptions is guarded by HasInstance, and the player block also by a non-null Player.
	/// </summary>
	void OnDestroy()
	{
		if (GameEnvironment.HasInstance && GameEnvironment.Instance.Player != null)
		{
			GameEnvironment.Instance.Player.ActionNewMastering -= NewMastering;
			GameEnvironment.Instance.Player.ActionAwardRank -= OnAwardRank;
		}

		if (LobbySceneManager.HasInstance)
		{
			LobbySceneManager.Instance.ActionClickButtonBattleContextEnable -= ButtonInBattle_Click;

			LobbySceneManager.Instance.ActionStoryWindowClose -= StoryClose;
			LobbySceneManager.Instance.ActionStoryWindowOpen -= StoryOpen;

			LobbySceneManager.Instance.ActionStoryContentUload -= ContextUnload;
		}
	}

	/// <summary>
	/// Acts only when the lobby's last state is the story state. It hides everything and records
	/// the in-battle state with SetLastState, rather than GoToState, which SkipButtonClick and
	/// StoryClose use.
	/// </summary>
	private void ContextUnload()
	{
		if (LobbySceneManager.Instance.MainContext.GetLastState() == StateTypeLobby.StoryContextLobby)
		{
			CloseAll();
			LobbySceneManager.Instance.MainContext.SetLastState(StateTypeLobby.InBattleContextLobby);
		}
	}

	/// <summary>
	/// Clears the pending queue and turns off every story flag, the skip button and the all-story
	/// ending. It does not touch lobby state or raise ActionStoryClosed; CloseAll adds the event.
	/// </summary>
	void HideAll()
	{
		// The list is null if this runs through a handler subscribed in Awake before Start has
		// created it.
		if (_queueShow != null)
		{
			_queueShow.Clear();
		}

		LobbySceneManager.Instance.MainContext.StoryContextLobby.IsShowSkipButton = false;

		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_1 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_2 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_3 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_End = false;

		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_1 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_2 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_3 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_End = false;

		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_1 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_2 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_3 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_End = false;

		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_1 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_2 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_3 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_End = false;

		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_1 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_2 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_3 = false;
		LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_End = false;

		LobbySceneManager.Instance.MainContext.StoryContextLobby.IsShowStoryEnd = false;
	}

	/// <summary>
	/// Entry point for the skip button: it drops the whole queue, not only the visible story, and
	/// moves the lobby to the in-battle state.
	/// </summary>
	public void SkipButtonClick()
	{
		Debug.Log("SkipButtonClick");
		CloseAll();
		LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.InBattleContextLobby);
	}

	/// <summary>
	/// Only turns the skip button on. The story type is ignored because ShowHideByStoryType has
	/// already chosen the visible story.
	/// </summary>
	void StoryOpen(EStoreEvents type)
	{
		LobbySceneManager.Instance.MainContext.StoryContextLobby.IsShowSkipButton = true;
	}

	/// <summary>
	/// Example: the queue [military_1, east_1] shows east_1. Closing it hides east_1, removes it
	/// and shows military_1. Closing that empties the queue, so CloseAll runs and the lobby goes to
	/// the in-battle state.
	/// </summary>
	void StoryClose(EStoreEvents type)
	{
		ShowHideByStoryType(type, false);

		// List.Remove drops only the first matching entry, so a type queued twice needs two closes
		// before it leaves the queue.
		if (_queueShow.Contains(type))
		{
			_queueShow.Remove(type);
		}

		if (_queueShow.Count > 0)
		{
			ShowHideByStoryType(_queueShow.LastOrDefault(), true);
		}
		else
		{
			CloseAll();
			LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.InBattleContextLobby);
		}
	}

	/// <summary>
	/// The rank data itself is unused; only the fact of an award is recorded for the next button
	/// click.
	/// </summary>
	void OnAwardRank(RanksBalanceData rankBalanceData)
	{
		_isAwardRank = true;
	}

	/// <summary>
	/// Reveals the newest queued story after all checks in ButtonInBattle_Click have run. With an
	/// empty queue nothing is shown, and the lobby stays in whatever state the checks left it.
	/// </summary>
	void CheckCurrentQueue()
	{
		if (_queueShow.Count > 0)
		{
			ShowHideByStoryType(_queueShow.LastOrDefault(), true);
		}
	}

	/// <summary>
	/// Full teardown, used by skip, content unload, the close of the last story and a button press
	/// while a story is open.
	/// </summary>
	void CloseAll()
	{
		Debug.LogFormat("Story->Controller. CloseAll.");
		HideAll();
		ActionStoryClosed();
	}

	/// <summary>
	/// The skip button is set to the same value as the story flag, so hiding a story also hides the
	/// button until the next story is shown. A type without a case changes only the skip button.
	/// </summary>
	void ShowHideByStoryType(EStoreEvents storyType, bool show)
	{
		LobbySceneManager.Instance.MainContext.StoryContextLobby.IsShowSkipButton = show;

		switch (storyType)
		{
			case EStoreEvents.military_1:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_1 = show;
				break;

			case EStoreEvents.military_2:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_2 = show;
				break;

			case EStoreEvents.military_3:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_3 = show;
				break;

			case EStoreEvents.military_Final:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowMilitary_End = show;
				break;

			case EStoreEvents.east_1:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_1 = show;
				break;

			case EStoreEvents.east_2:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_2 = show;
				break;

			case EStoreEvents.east_3:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_3 = show;
				break;

			case EStoreEvents.east_Final:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowEast_End = show;
				break;

			case EStoreEvents.port_1:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_1 = show;
				break;

			case EStoreEvents.port_2:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_2 = show;
				break;

			case EStoreEvents.port_3:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_3 = show;
				break;

			case EStoreEvents.port_Final:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowPort_End = show;
				break;

			case EStoreEvents.factory_1:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_1 = show;
				break;

			case EStoreEvents.factory_2:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_2 = show;
				break;

			case EStoreEvents.factory_3:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_3 = show;
				break;

			case EStoreEvents.factory_Final:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowFactory_End = show;
				break;

			case EStoreEvents.torgo_1:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_1 = show;
				break;

			case EStoreEvents.torgo_2:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_2 = show;
				break;

			case EStoreEvents.torgo_3:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_3 = show;
				break;

			case EStoreEvents.torgo_Final:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.isShowTorgo_End = show;
				break;

			case EStoreEvents.finalAllStory:
				LobbySceneManager.Instance.MainContext.StoryContextLobby.IsShowStoryEnd = show;
				break;

		}
	}

	/// <summary>
	/// Only stores the mastering for CheckNewMastering; no story is queued until the in-battle
	/// button handler runs.
	/// </summary>
	void NewMastering(RoomsBalanceData mastering)
	{
		Debug.Log("NewMastering location = " + mastering.location + "; Level = " + mastering.locationLevel);
		_newMastering = mastering;
	}

	/// <summary>
	/// Pressing the button while a story is open closes all stories instead of rechecking.
	/// Otherwise the checks run in a fixed order, and each may append to _queueShow. Because the
	/// queue is shown from its end, the story added by the last successful check is displayed
	/// first. For example, a torgo final found by ChekBattleCount appears before a military_1 added
	/// by CheckFirstShow.
	/// </summary>
	void ButtonInBattle_Click()
	{
		if (LobbySceneManager.Instance.MainContext.GetLastState() == StateTypeLobby.StoryContextLobby)
		{
			CloseAll();
			return;
		}

		// CheckFirstShow switches to the story state, marks military_1 as seen and adds it to the
		// queue, so CheckCurrentQueue can show it.
		CheckFirstShow();

		// Проверка новой локации
		CheckNewLocation();
		// Проверка нового мастерства
		CheckNewMastering();
		// проверка количества игр подряд в локации     
		ChekBattleCount();
		// проверка на автомат очередь видимости
		CheckCurrentQueue();
	}

	/// <summary>
	/// Runs only after a rank award. It takes the first room whose unlockLvl equals the player's
	/// current rank. For example, rank 4 with a "port" room unlocking at 4 queues port_1 if its
	/// PlayerPrefsX flag is unset. Military has no case here because military_1 comes from
	/// CheckFirstShow.
	/// </summary>
	void CheckNewLocation()
	{
		Debug.LogFormat($"StoryController CheckNewLocation. _isAwardRank: {_isAwardRank}");
		if (!_isAwardRank)
			return;

		// Reset before the lookup, so a rank with no matching room or an already-seen story is not
		// retried on later clicks.
		_isAwardRank = false;

		List<RoomsBalanceData> roomData = GameEnvironment.Instance.StaticData.GetRoomData().ToList();

		int rank = GameEnvironment.Instance.Player.GetCurrentRankLevel();
		RoomsBalanceData actualLocation = roomData.Find(f => f.unlockLvl == rank);

		if (actualLocation != null)
		{
			switch (actualLocation.location)
			{
				case "east":
					// The PlayerPrefsX key is the enum member's name, so renaming an EStoreEvents
					// member changes the key and lets its story appear again.
					if (!PlayerPrefsX.GetBool(EStoreEvents.east_1.ToString()))
					{
						Debug.Log("CheckNewLocation succes" + actualLocation.location);
						LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
						PlayerPrefsX.SetBool(EStoreEvents.east_1.ToString(), true);
						_queueShow.Add(EStoreEvents.east_1);
					}
					break;

				case "port":
					if (!PlayerPrefsX.GetBool(EStoreEvents.port_1.ToString()))
					{
						Debug.Log("CheckNewLocation succes" + actualLocation.location);
						LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
						PlayerPrefsX.SetBool(EStoreEvents.port_1.ToString(), true);
						_queueShow.Add(EStoreEvents.port_1);
					}
					break;

				case "factory":
					if (!PlayerPrefsX.GetBool(EStoreEvents.factory_1.ToString()))
					{
						Debug.Log("CheckNewLocation succes" + actualLocation.location);
						LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
						PlayerPrefsX.SetBool(EStoreEvents.factory_1.ToString(), true);
						_queueShow.Add(EStoreEvents.factory_1);
					}
					break;

				case "torgo":
					if (!PlayerPrefsX.GetBool(EStoreEvents.torgo_1.ToString()))
					{
						Debug.Log("CheckNewLocation succes" + actualLocation.location);
						LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
						PlayerPrefsX.SetBool(EStoreEvents.torgo_1.ToString(), true);
						_queueShow.Add(EStoreEvents.torgo_1);
					}
					break;

			}
		}
		else
		{
			Debug.Log("StoryController CheckNewLocation actualLocation == null");
		}
	}

	/// <summary>
	/// Gated by the tutorial manager's IshowFirstStory and by the persisted military_1 flag, so the
	/// first story appears once per set of stored preferences.
	/// </summary>
	void CheckFirstShow()
	{
		Debug.Log("StoryController CheckFirstShow IshowFirstStory = " + TutorialLobbyManager.Instance.IshowFirstStory);

		if (TutorialLobbyManager.Instance.IshowFirstStory)
		{
			if (!PlayerPrefsX.GetBool(EStoreEvents.military_1.ToString()))
			{
				Debug.Log("CheckFirstShow succes");
				LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
				PlayerPrefsX.SetBool(EStoreEvents.military_1.ToString(), true);
				_queueShow.Add(EStoreEvents.military_1);
			}
		}

	}

	/// <summary>
	/// Consumes the stored mastering. Level 2 or 3 of a known location queues that location's _2 or
	/// _3 story, any other level queues nothing, and an unknown location only logs an error. Only
	/// the level 3 branches write a PlayerPrefsX flag here.
	/// </summary>
	void CheckNewMastering()
	{
		Debug.LogFormat($"CheckNewMastering. is _newMatering: {_newMastering != null}");

		if (_newMastering == null)
			return;

		Debug.Log("CheckNewMastering location = " + _newMastering.location + "; level = " + _newMastering.locationLevel);
		switch (_newMastering.location)
		{
			case "military":
				if (_newMastering.locationLevel == 2)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					_queueShow.Add(EStoreEvents.military_2);
				}
				if (_newMastering.locationLevel == 3)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					PlayerPrefsX.SetBool(EStoreEvents.military_3.ToString(), true);
					_queueShow.Add(EStoreEvents.military_3);
				}
				break;

			case "east":
				if (_newMastering.locationLevel == 2)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					_queueShow.Add(EStoreEvents.east_2);
				}
				if (_newMastering.locationLevel == 3)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					PlayerPrefsX.SetBool(EStoreEvents.east_3.ToString(), true);
					_queueShow.Add(EStoreEvents.east_3);
				}
				break;

			case "port":
				if (_newMastering.locationLevel == 2)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					_queueShow.Add(EStoreEvents.port_2);
				}
				if (_newMastering.locationLevel == 3)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					PlayerPrefsX.SetBool(EStoreEvents.port_3.ToString(), true);
					_queueShow.Add(EStoreEvents.port_3);
				}
				break;

			case "factory":
				if (_newMastering.locationLevel == 2)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					_queueShow.Add(EStoreEvents.factory_2);
				}
				if (_newMastering.locationLevel == 3)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					PlayerPrefsX.SetBool(EStoreEvents.factory_3.ToString(), true);
					_queueShow.Add(EStoreEvents.factory_3);
				}
				break;

			case "torgo":
				if (_newMastering.locationLevel == 2)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					_queueShow.Add(EStoreEvents.torgo_2);
				}
				if (_newMastering.locationLevel == 3)
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					PlayerPrefsX.SetBool(EStoreEvents.torgo_3.ToString(), true);
					_queueShow.Add(EStoreEvents.torgo_3);
				}
				break;

			default:
				Debug.LogError("non-existent mastering.location : " + _newMastering.location);
				break;
		}

		// Cleared after every branch, so the same mastering is not queued again on later clicks.
		_newMastering = null;

	}

	/// <summary>
	/// For each location, finds the player's entry for the map that GetIDMapForMastering returns at
	/// MAX_MASTERING; a missing entry skips that location. For example, an east entry with count 7
	/// meets the threshold of 7 and queues east_Final once, after which its flag blocks it.
	/// </summary>
	void ChekBattleCount()
	{
		// проверка количества игр подряд в локации     
		LocationsDeserializeData countMilitary = GameEnvironment.Instance.Player.GetData().locations.Find(f => f.id == GameEnvironment.Instance.StaticData.GetIDMapForMastering("military", MAX_MASTERING));

		LocationsDeserializeData countEast = GameEnvironment.Instance.Player.GetData().locations.Find(f => f.id == GameEnvironment.Instance.StaticData.GetIDMapForMastering("east", MAX_MASTERING));

		LocationsDeserializeData countPort = GameEnvironment.Instance.Player.GetData().locations.Find(f => f.id == GameEnvironment.Instance.StaticData.GetIDMapForMastering("port", MAX_MASTERING));

		LocationsDeserializeData countFactory = GameEnvironment.Instance.Player.GetData().locations.Find(f => f.id == GameEnvironment.Instance.StaticData.GetIDMapForMastering("factory", MAX_MASTERING));

		LocationsDeserializeData countTorgo = GameEnvironment.Instance.Player.GetData().locations.Find(f => f.id == GameEnvironment.Instance.StaticData.GetIDMapForMastering("torgo", MAX_MASTERING));

		if (countMilitary != null && countMilitary.count >= COUNT_BATTLE_SHOW_FINAL_STORY_military)
		{
			if (!PlayerPrefsX.GetBool(EStoreEvents.military_Final.ToString()))
			{
				LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
				PlayerPrefsX.SetBool(EStoreEvents.military_Final.ToString(), true);
				_queueShow.Add(EStoreEvents.military_Final);
			}
		}

		if (countEast != null && countEast.count >= COUNT_BATTLE_SHOW_FINAL_STORY_east)
		{
			if (!PlayerPrefsX.GetBool(EStoreEvents.east_Final.ToString()))
			{
				LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
				PlayerPrefsX.SetBool(EStoreEvents.east_Final.ToString(), true);
				_queueShow.Add(EStoreEvents.east_Final);
			}
		}

		if (countPort != null && countPort.count >= COUNT_BATTLE_SHOW_FINAL_STORY_port)
		{
			if (!PlayerPrefsX.GetBool(EStoreEvents.port_Final.ToString()))
			{
				LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
				PlayerPrefsX.SetBool(EStoreEvents.port_Final.ToString(), true);
				_queueShow.Add(EStoreEvents.port_Final);
			}
		}

		if (countFactory != null && countFactory.count >= COUNT_BATTLE_SHOW_FINAL_STORY_factory)
		{
			if (!PlayerPrefsX.GetBool(EStoreEvents.factory_Final.ToString()))
			{
				LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
				PlayerPrefsX.SetBool(EStoreEvents.factory_Final.ToString(), true);
				_queueShow.Add(EStoreEvents.factory_Final);
			}
		}

		if (countTorgo != null && countTorgo.count >= COUNT_BATTLE_SHOW_FINAL_STORY_torgo)
		{
			if (!PlayerPrefsX.GetBool(EStoreEvents.torgo_Final.ToString()))
			{
				LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
				PlayerPrefsX.SetBool(EStoreEvents.torgo_Final.ToString(), true);
				_queueShow.Add(EStoreEvents.torgo_Final);
			}
		}

		// Финальное событие
		if (PlayerPrefsX.GetBool(EStoreEvents.military_Final.ToString()) && PlayerPrefsX.GetBool(EStoreEvents.east_Final.ToString()) && PlayerPrefsX.GetBool(EStoreEvents.port_Final.ToString()) && PlayerPrefsX.GetBool(EStoreEvents.factory_Final.ToString()) && PlayerPrefsX.GetBool(EStoreEvents.torgo_Final.ToString()))
		{
			// The five final flags checked above may have been set earlier in this same call. When
			// the stored count is already at least 2, the last location final and finalAllStory
			// can both be queued in one click, with finalAllStory shown first.
			int count = PlayerPrefsX.GetInt("finalCountBattle");
			if (count >= COUNT_BATTLE_SHOW_FINAL_STORY)
			{
				if (!PlayerPrefsX.GetBool(EStoreEvents.finalAllStory.ToString()))
				{
					LobbySceneManager.Instance.MainContext.GoToState(StateTypeLobby.StoryContextLobby);
					PlayerPrefsX.SetBool(EStoreEvents.finalAllStory.ToString(), true);
					_queueShow.Add(EStoreEvents.finalAllStory);
				}
			}
		}
	}

}
