/*
 * Runs public and squad chat over a network provider: it forwards the provider's broadcast
 * responses to its own events, tracks whether public chat is active from start and stop responses,
 * and reports enter, leave and send actions to analytics. Each send method updates a per-channel
 * counter and timestamps, and GetChatDelayTimestamp reads them to switch that channel's flood mode
 * on and off. The constructor attaches handlers to the provider's response events and Dispose
 * detaches them, so the handlers stay attached until Dispose runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChatEntity : global::IChatEntity, IDisposable
{
	private INetworkProvider _netController;

	/// <summary>
	/// Messages sent in the current counting window; it is not incremented while the channel's
	/// flood flag is set.
	/// </summary>
	private int _sendedSquadMessagesCount;

	private int _sendedPublicMessagesCount;

	private float _startSquadMessageTimestamp;

	private float _startPublicMessageTimestamp;

	private float _lastSquadMessageTimestamp;

	private float _lastPublicMessageTimestamp;

	/// <summary>
	/// When public flood mode began; flood mode lasts _floodTimeSeconds from here.
	/// </summary>
	private float _startPublicFloodTimestamp;

	private float _startSquadFloodTimestamp;

	private bool _squadFlooderFlag;

	private bool _publicFlooderFlag;

	private bool _isPublicChatActive;

	/// <summary>
	/// With these defaults, 4 messages within 10 seconds start a 20-second flood mode, in which
	/// each send is held until 3 seconds after the previous one.
	/// </summary>
	private int _minMessagesBeforeFlood = 4;

	private float _secondsForMinMessages = 10f;

	private float _floodTimeSeconds = 20f;

	private float _messageDelayDuringFlood = 3f;

	/// <summary>
	/// Initialised to an empty delegate so the events can be raised without a null check.
	/// </summary>
	public event Action<msgs> ActionPublicMessageBroadcast = delegate
	{
	};

	public event Action<msgs> ActionSquadMessageBroadcast = delegate
	{
	};

	public event Action ActionPublicChatStopped = delegate
	{
	};

	public ChatEntity(INetworkProvider netController)
	{
		_netController = netController;
		RegisterActions();
		Debug.Log("Create ChatEntity");
	}

	/// <summary>
	/// Skips subscribing when the provider is null.
	/// </summary>
	private void RegisterActions()
	{
		if (_netController != null)
		{
			_netController.EventsAgregator.PublicMessageBroadcastEvent.ResponseSuccess += PublicMessageBroadcast;
			_netController.EventsAgregator.StartPublicMessagingEvent.ResponseSuccess += OnStartPublicMessaging;
			_netController.EventsAgregator.SendPublicMessageEvent.ResponseSuccess += OnSendPublicMessage;
			_netController.EventsAgregator.StopPublicMessagingEvent.ResponseSuccess += OnStopPublicMessaging;
			_netController.EventsAgregator.SquadMessageBroadcastEvent.ResponseSuccess += SquadMessageBroadcast;
		}
	}

	private void UnregisterActions()
	{
		if (_netController != null)
		{
			_netController.EventsAgregator.PublicMessageBroadcastEvent.ResponseSuccess -= PublicMessageBroadcast;
			_netController.EventsAgregator.StartPublicMessagingEvent.ResponseSuccess -= OnStartPublicMessaging;
			_netController.EventsAgregator.SendPublicMessageEvent.ResponseSuccess -= OnSendPublicMessage;
			_netController.EventsAgregator.StopPublicMessagingEvent.ResponseSuccess -= OnStopPublicMessaging;
			_netController.EventsAgregator.SquadMessageBroadcastEvent.ResponseSuccess -= SquadMessageBroadcast;
		}
	}

	public void Dispose()
	{
		UnregisterActions();
	}

	private void SquadMessageBroadcast(msgs message)
	{
		this.ActionSquadMessageBroadcast(message);
	}

	private void OnStartPublicMessaging(global::PublicMessagingData messagesData)
	{
		// Chat counts as active only when the response exists and its result is 0.
		if (messagesData != null && messagesData.result == 0)
		{
			_isPublicChatActive = true;
		}
	}

	private void OnSendPublicMessage(int result)
	{
		// Only a result of 0 is reported to analytics.
		if (result == 0)
		{
			CEAnalytics cEAnalytics = new CEAnalytics();
			cEAnalytics.EventName = AnalyticsEventName.PublicChat_v1;
			cEAnalytics.IsHasEventValue = true;
			cEAnalytics.Parameters = new Dictionary<string, object>
			{
				{ "SendMessage", null }
			};
			cEAnalytics.EventValue = 1f;
			CustomEventDelegate.OnEvent(cEAnalytics);
		}
	}

	private void OnStopPublicMessaging(int result)
	{
		// Chat is marked inactive and listeners are told whatever result came back.
		_isPublicChatActive = false;
		this.ActionPublicChatStopped();
		Debug.LogFormat("Chat messagin stop with result: {0} ", result);
	}

	private void PublicMessageBroadcast(msgs msg)
	{
		this.ActionPublicMessageBroadcast(msg);
	}

	public bool IsPublicChatActive()
	{
		return _isPublicChatActive;
	}

	public void SendPublicMessage(string msg)
	{
		// A zero count means a new counting window, so its start time is set to now.
		if (_sendedPublicMessagesCount <= 0)
		{
			_startPublicMessageTimestamp = Time.time;
		}
		// While flooding, the count stays frozen until GetChatDelayTimestamp ends flood mode and
		// resets it.
		if (!_publicFlooderFlag)
		{
			_sendedPublicMessagesCount++;
		}
		_lastPublicMessageTimestamp = Time.time;
		_netController.SendPublicMessage(msg);
	}

	public void StartPublicMessaging()
	{
		_netController.StartPublicMessaging();
		CEAnalytics cEAnalytics = new CEAnalytics();
		cEAnalytics.EventName = AnalyticsEventName.PublicChat_v1;
		cEAnalytics.IsHasEventValue = true;
		cEAnalytics.Parameters = new Dictionary<string, object>
		{
			{ "EnterChat", null }
		};
		cEAnalytics.EventValue = 1f;
		CustomEventDelegate.OnEvent(cEAnalytics);
	}

	public void StopPublicMessaging()
	{
		_netController.StopPublicMessaging();
		CEAnalytics cEAnalytics = new CEAnalytics();
		cEAnalytics.EventName = AnalyticsEventName.PublicChat_v1;
		cEAnalytics.IsHasEventValue = true;
		cEAnalytics.Parameters = new Dictionary<string, object>
		{
			{ "LeaveChat", null }
		};
		cEAnalytics.EventValue = 1f;
		CustomEventDelegate.OnEvent(cEAnalytics);
	}

	public void GetSquadMessages()
	{
		_netController.GetSquadMessages();
	}

	public void SendSquadMessage(string msg)
	{
		if (_sendedSquadMessagesCount <= 0)
		{
			_startSquadMessageTimestamp = Time.time;
		}
		if (!_squadFlooderFlag)
		{
			_sendedSquadMessagesCount++;
		}
		_lastSquadMessageTimestamp = Time.time;
		_netController.SendSquadMessage(msg);
		CEAnalytics cEAnalytics = new CEAnalytics();
		cEAnalytics.EventName = AnalyticsEventName.SquadChat_v1;
		cEAnalytics.IsHasEventValue = true;
		cEAnalytics.Parameters = new Dictionary<string, object>
		{
			{ "SendMessage", null }
		};
		cEAnalytics.EventValue = 1f;
		CustomEventDelegate.OnEvent(cEAnalytics);
	}

	/// <summary>
	/// Returns the earliest time the next message may be sent, or 0 when there is no delay, and
	/// advances the flood state as a side effect. For example, public sends at 0, 2, 4 and 6
	/// seconds give a count of 4 in a window starting at 0. A call at 7 s starts flood mode and
	/// returns 0. A call at 8 s returns 6 + 3 = 9. After 27 s the flag is cleared and the count
	/// reset.
	/// </summary>
	public float GetChatDelayTimestamp(ChatType chatType)
	{
		if (chatType == ChatType.GENERAL_CHAT)
		{
			if (!_publicFlooderFlag)
			{
				if (Time.time <= _startPublicMessageTimestamp + _secondsForMinMessages)
				{
					if (_sendedPublicMessagesCount >= _minMessagesBeforeFlood)
					{
						_startPublicFloodTimestamp = Time.time;
						_publicFlooderFlag = true;
					}
				}
				else
				{
					// The window has expired, so counting restarts; the next send sets a new
					// window start.
					_sendedPublicMessagesCount = 0;
				}
			}
			else
			{
				if (Time.time <= _startPublicFloodTimestamp + _floodTimeSeconds)
				{
					return _lastPublicMessageTimestamp + _messageDelayDuringFlood;
				}
				// Flood time is over, so normal counting resumes from zero.
				_publicFlooderFlag = false;
				_sendedPublicMessagesCount = 0;
			}
		}
		else if (chatType == ChatType.SQUAD_CHAT)
		{
			// Mirrors the public branch using the squad fields.
			if (!_squadFlooderFlag)
			{
				if (Time.time <= _startSquadMessageTimestamp + _secondsForMinMessages)
				{
					if (_sendedSquadMessagesCount >= _minMessagesBeforeFlood)
					{
						_startSquadFloodTimestamp = Time.time;
						_squadFlooderFlag = true;
					}
				}
				else
				{
					_sendedSquadMessagesCount = 0;
				}
			}
			else
			{
				if (Time.time <= _startSquadFloodTimestamp + _floodTimeSeconds)
				{
					return _lastSquadMessageTimestamp + _messageDelayDuringFlood;
				}
				_squadFlooderFlag = false;
				_sendedSquadMessagesCount = 0;
			}
		}
		return 0f;
	}
}
