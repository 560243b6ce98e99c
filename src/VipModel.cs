/*
 * Tracks the player's VIP status, moving it between None, Time and Subscription in response to
 * server events, shop purchases and one-second timer ticks, and reports each change through public
 * callbacks. The constructor subscribes the handlers and picks the starting state from the player
 * data; Reset removes those subscriptions. Every state change goes through GoToState, which also
 * writes the matching fields in the player data. Notices that arrive during a battle room or
 * outside the lobby scene are held in flags and replayed when CheckLobbyStart runs. The VIP
 * catalog for the current platform is built once and cached, while mobile store prices are
 * refreshed on each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class VipModel
{
	private CustomPlayerDatas _playerData;
	private IPlayerEntity _playerEntity;
	private INetworkProvider _networkProvider;
	private IResourcesEntity _resourcesEntity;
	private IShopEntity _shopEntity;
	private ITickable _timerEntity;
	private IStaticData _staticData;

	/// <summary>
	/// Starts at None, so a player with no subscription and no future end time stays None without
	/// GoToState running, and ResetVipTime is not called at construction.
	/// </summary>
	private VipState _vipState = VipState.None;
	/// <summary>
	/// Set when a cancel arrives during a battle room; CheckShowCanceledSubscription fires the
	/// callback and clears it on the next lobby start.
	/// </summary>
	private bool _isShowCanceledSubscription;
	/// <summary>
	/// Set when timed VIP expires during a battle room; CheckVipFinished fires ActionVipFinished
	/// and clears it on the next lobby start.
	/// </summary>
	private bool _isShowVipFinished;
	private bool _isShowFirstVipPurchaseWindow = false;
	/// <summary>
	/// Once true, CheckVipEnds does nothing more for the life of this model, whether or not the
	/// warning fired.
	/// </summary>
	private bool _isShowedVipEndsWindow;
	/// <summary>
	/// Set when daily income arrives while the lobby scene is not active; CheckLobbyStart then
	/// replays the stored income.
	/// </summary>
	private bool _isWaitLobbyForDailyVipBonus;

	/// <summary>
	/// Kept so NotifyVipDailyIncome can replay the most recent income when it is called with no
	/// argument.
	/// </summary>
	private VipDailyIncomeData _lastVipIncomeData;
	/// <summary>
	/// Stays null until GetCurrentVipsList first runs, then holds the enabled entries for the
	/// platform, sorted by duration.
	/// </summary>
	private List<VipsBalanceData> _currentVipsList;

	/// <summary>
	/// Each callback starts as an empty lambda, so it can be invoked without a null check even when
	/// nobody has subscribed.
	/// </summary>
	public Action<VipDailyIncomeData> ActionVipDailyIncome = (VipDailyIncomeData a) => { };
	public Action<VipState> ActionVipStateChange = (VipState a) => { };
	public Action<VipsBalanceData, bool> ActionVipPurchased = (VipsBalanceData a, bool b) => { };

	public Action ActionVipFinished = () => { };
	public Action ActionVipSubscriptionCanceled = () => { };
	public Action ActionVipEnds = () => { };

	public VipModel(IPlayerEntity playerEntity, INetworkProvider networkProvider, IResourcesEntity resourcesEntity, IShopEntity shopEntity, ITickable timerEntity, IStaticData staticData)
	{
		_playerEntity = playerEntity;
		_networkProvider = networkProvider;
		_playerData = playerEntity.GetData();
		_resourcesEntity = resourcesEntity;
		_shopEntity = shopEntity;
		_timerEntity = timerEntity;
		_staticData = staticData;

		_networkProvider.EventsAgregator.VipDailyIncomeEvent.ResponseSuccess += OnVipDailyIncome;
		_networkProvider.EventsAgregator.SubscriptionCanceledEvent.ResponseSuccess += OnVipSubscriptionCanceled;
		_networkProvider.EventsAgregator.SubscriptionEndingEvent.ResponseSuccess += OnSubscriptionEndingOK;
		_shopEntity.ActionPurchaseVip += OnVipPurchase;
		_timerEntity.ActionTickOneSecond += OnTickVipTimer;

		// An active subscription takes priority; Time needs vipEndTime strictly later than the
		// current server time.
		if (_playerData.vipSubscription)
		{
			GoToState(VipState.Subscription);
		}
		else if (_playerData.vipEndTime > _timerEntity.GetServerTimeSeconds())
		{
			GoToState(VipState.Time);
		}
	}

	/// <summary>
	/// After this the model receives no more events or ticks but keeps its current state; each
	/// source is null-checked before unsubscribing.
	/// </summary>
	public void Reset()
	{
		if (_networkProvider != null)
		{
			_networkProvider.EventsAgregator.VipDailyIncomeEvent.ResponseSuccess -= OnVipDailyIncome;
			_networkProvider.EventsAgregator.SubscriptionCanceledEvent.ResponseSuccess -= OnVipSubscriptionCanceled;
			_networkProvider.EventsAgregator.SubscriptionEndingEvent.ResponseSuccess -= OnSubscriptionEndingOK;
		}
		if (_shopEntity != null)
		{
			_shopEntity.ActionPurchaseVip -= OnVipPurchase;
		}
		if (_timerEntity != null)
		{
			_timerEntity.ActionTickOneSecond -= OnTickVipTimer;
		}
	}

	/// <summary>
	/// Replays deferred notices in a fixed order: the ending warning, a canceled subscription, a
	/// finished VIP, then pending daily income, and finally reports an achievement with the whole
	/// days since vipStartTime.
	/// </summary>
	public void CheckLobbyStart() 
	{
		CheckVipEnds();
		CheckShowCanceledSubscription();
		CheckVipFinished();
		
		if (_isWaitLobbyForDailyVipBonus)
		{
			NotifyVipDailyIncome();
		}

		//______ Events
		long vipTimeStart = _playerEntity.GetData().vipStartTime;
		if (vipTimeStart > 0)
		{
			long tSecondsNow = _timerEntity.GetServerTimeSeconds();
			// Seconds times 10,000,000 gives TimeSpan ticks of 100 ns; for example 90,000 seconds
			// becomes 9×10^11 ticks, and ts.Days is 1.
			long tSeconds = (tSecondsNow - vipTimeStart) * 10000000;
			TimeSpan ts = new TimeSpan(tSeconds);
			int days = ts.Days;
			CustomEventDelegate.OnEvent(new CEAchievements()
			{
				AchievementEventType = AchievementEventType.CANAFFORDIT,
				Count = days
			}
			);
		}
	}

	public VipState GetVipState()
	{
		return _vipState;
	}

	public bool IsVip()
	{
		return GetVipState() != VipState.None;
	}

	public bool IsSubscriptionPlatform()
	{
		PlatformSocial socialPlatform = GameEnvironment.Instance.SocialGateway.GetPlatform();

		if (socialPlatform == PlatformSocial.android
			|| socialPlatform == PlatformSocial.ios
			|| socialPlatform == PlatformSocial.ok
			|| socialPlatform == PlatformSocial.vk)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// An explicit id is looked up first; otherwise the player's last bought VIP is used. Returns
	/// null if neither is set or no entry in the current platform list matches.
	/// </summary>
	public VipsBalanceData GetVipData(string vipId = null)
	{
		VipsBalanceData vipSelectedWindow = null;

		if (_currentVipsList == null)
		{
			GetCurrentVipsList();
		}

		if (_currentVipsList != null)
		{
			if (!string.IsNullOrEmpty(vipId))
			{
				vipSelectedWindow = _currentVipsList.Find(vData => vData.id == vipId);
			}
			else if (!string.IsNullOrEmpty(_playerData.lastVipBought))
			{
				vipSelectedWindow = _currentVipsList.Find(data => data.id == _playerData.lastVipBought);
			}
		}

		return vipSelectedWindow;
	}

	/// <summary>
	/// Keeps static VIP entries whose store string equals the platform name and that are enabled.
	/// The editor reads as torvelin. Because the list is cached, a later platform change is not
	/// picked up, but on iOS and Android builds the prices are rewritten on every call.
	/// </summary>
	public List<VipsBalanceData> GetCurrentVipsList()
	{
		PlatformSocial platformSocial = GameEnvironment.Instance.SocialGateway.GetPlatform();
		if (platformSocial == PlatformSocial.editor)
		{
			// The editor uses the torvelin store's VIP entries so the list is not empty during
			// development.
			platformSocial = PlatformSocial.torvelin;
		}

		if (_currentVipsList == null)
		{
			_currentVipsList = new List<VipsBalanceData>();
			List<VipsBalanceData> vipsAllList = new List<VipsBalanceData>(_staticData.GetVipsData());
			for (int i = 0; i < vipsAllList.Count; i++)
			{
				VipsBalanceData vipData = vipsAllList[i];
				// The platform enum is turned into its name, and the comparison is exact and
				// case-sensitive.
				if (vipData.store.Equals(string.Format("{0}", platformSocial))
					&& vipData.enabled)
				{
					_currentVipsList.Add(vipData);
				}
			}

			// OrderBy is stable, so entries with equal durationDays keep their static-data order.
			_currentVipsList = _currentVipsList.OrderBy(v => v.durationDays).ToList();

			Debug.LogFormat("GetCurrentVipsList. Init current vips for platform: {0}. vipsCount: {1}",
				platformSocial, _currentVipsList.Count);
		}

		//__________________________________________ Init Real Mobile Prices
		if (Application.isEditor == false)
		{
			if (platformSocial == PlatformSocial.ios
				|| platformSocial == PlatformSocial.android)
			{
				IStoreController storeController = GameEnvironment.Instance.StoreController;

				if (storeController != null && _currentVipsList != null)
				{
					foreach (VipsBalanceData vipData in _currentVipsList)
					{
						vipData.mobileStoreCurrency = storeController.products.WithID(vipData.id).metadata.isoCurrencyCode;
						vipData.mobileStorePrice = (float)storeController.products.WithID(vipData.id).metadata.localizedPrice;
					}
				}
			}
		}

		// An empty list is logged but still returned, so callers get an empty list rather than
		// null.
		if (_currentVipsList.Count == 0)
		{
			Debug.LogErrorFormat("GetCurrentVipsList. Error: No available vips data for platform: {0}", platformSocial);
		}

		return _currentVipsList;
	}

	/// <summary>
	/// The id has to exist in the current platform list, because GetVipData searches only that
	/// list.
	/// </summary>
	public void BuyVip(string vipId)
	{
		PlatformSocial platformSocial = GameEnvironment.Instance.SocialGateway.GetPlatform();

		VipsBalanceData vipData = GetVipData(vipId);
		if (vipData == null)
		{
			Debug.LogErrorFormat("BuyVip. vipId: {0} not found!", vipId);
			return;
		}

		Debug.LogFormat("BuyVip. VipId: {0}. Platform: {1}", vipId, platformSocial);

		switch (platformSocial)
		{
			// vk and ok pass the cached VipsBalanceData itself after writing purchase fields onto
			// it, while the other stores get a fresh Purchasable with a localized name; in both
			// branches the (int) cast drops any fraction of storePrice.
			case PlatformSocial.vk:
			case PlatformSocial.ok:
				vipData.itemId = vipData.id;
				vipData.displayName = vipData.name;
				vipData.realPrice = (int)vipData.storePrice;
				GameEnvironment.Instance.Purchaser.PurchaseProduct(vipData);
				break;
			case PlatformSocial.android:
			case PlatformSocial.ios:
			case PlatformSocial.mm:
			case PlatformSocial.rambler:
			case PlatformSocial.torvelin:
				Purchasable purchasableVip = new Purchasable();
				purchasableVip.itemId = vipData.id;
				purchasableVip.displayName = Localization.CheckKey(vipData.name);
				purchasableVip.realPrice = (int)vipData.storePrice;
				GameEnvironment.Instance.Purchaser.PurchaseProduct(purchasableVip);
				break;
			case PlatformSocial.editor:
				Debug.LogFormat("Error: Can't purchase VIP for editor!");
				break;
			default:
				Debug.LogError("Unknown platform for BuyVip gateway");
				break;
		}
	}

	/// <summary>
	/// On mobile, format is the font size of a rich-text tag around the currency code, for example
	/// "&lt;size=25&gt;USD&lt;/size&gt; 4.99"; those mobile fields are filled only by
	/// GetCurrentVipsList outside the editor. Other platforms show the price as an integer,
	/// optionally through Utils.GetStorePriceText.
	/// </summary>
	public string GetVipStorePrice(VipsBalanceData vipData, int format = 25, bool appendCurrency = false)
	{
		string priceStr = string.Empty;
		PlatformSocial useSocialPlatform = GameEnvironment.Instance.SocialGateway.GetPlatform();
		int storePrice = (int)vipData.storePrice;
		switch (useSocialPlatform)
		{
			case PlatformSocial.android:
			case PlatformSocial.ios:
				priceStr = string.Format("<size={0}>{1}</size> {2}", format, vipData.mobileStoreCurrency, vipData.mobileStorePrice);
				break;
			default:
				priceStr = string.Format("{0}", appendCurrency ? Utils.GetStorePriceText(storePrice) : storePrice.ToString());
				break;
		}
		return priceStr;
	}


	private void CheckVipEnds()
	{
		// Skips unless the state is Time, the check has not yet run, and the platform is not ok.
		if (GetVipState() != VipState.Time 
			|| _isShowedVipEndsWindow
			||
			(GetVipState() == VipState.Time
			&& MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform() == PlatformSocial.ok))
		{
			return;
		}

		// TotalHours is cut toward zero, so 23.9 hours left becomes 23, and with a setting of 24
		// the warning fires.
		int hoursLeft = (int)_timerEntity.GetVipTimeLeftSpan(_playerData.vipEndTime).TotalHours;
		int hoursEndsForWarning = _staticData.GetSettings().lobby.showVipWarningHours;
		if (hoursLeft < hoursEndsForWarning)
		{
			ActionVipEnds();
		}
		_isShowedVipEndsWindow = true;
	}

	private void CheckVipFinished()
	{
		// Clears the flag before invoking, so a listener that calls back into this model does not
		// fire it twice.
		if (_isShowVipFinished)
		{
			_isShowVipFinished = false;
			ActionVipFinished();
		}
	}

	private void CheckShowCanceledSubscription()
	{
		if (_isShowCanceledSubscription)
		{
			ActionVipSubscriptionCanceled();
			_isShowCanceledSubscription = false;
		}
	}

	/// <summary>
	/// Credits each positive amount and reports it to analytics. The reported amount comes from the
	/// static daily settings, not from the server payload.
	/// </summary>
	private void OnVipDailyIncome(VipDailyIncomeData vipIncomeData)
	{
		Vip vipStaticData = _staticData.GetSettings().vip;

		if (vipIncomeData.money > 0)
		{
			_resourcesEntity.CreditMoney(vipIncomeData.money);
			CustomEventDelegate.OnEvent(new CEAnalyticsResources()
			{
				flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
				amount = vipStaticData.moneyDaily,
				resourceCurrency = AnalyticsResoucesCurrency.money,
				itemId = _playerData.lastVipBought,
				itemType = AnalyticsItemType.vip
			});
		}
		if (vipIncomeData.real > 0)
		{
			_resourcesEntity.CreditReal(vipIncomeData.real);
			CustomEventDelegate.OnEvent(new CEAnalyticsResources()
			{
				flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
				amount = vipStaticData.realDaily,
				resourceCurrency = AnalyticsResoucesCurrency.gold,
				itemId = _playerData.lastVipBought,
				itemType = AnalyticsItemType.vip
			});
		}
		if (vipIncomeData.tickets > 0)
		{
			_resourcesEntity.CreditTickets(vipIncomeData.tickets);
			CustomEventDelegate.OnEvent(new CEAnalyticsResources()
			{
				flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
				amount = vipStaticData.ticketsDaily,
				resourceCurrency = AnalyticsResoucesCurrency.tickets,
				itemId = _playerData.lastVipBought,
				itemType = AnalyticsItemType.vip
			});
		}

		_lastVipIncomeData = vipIncomeData;

		// Notifies at once in the lobby; otherwise the income waits for CheckLobbyStart.
		if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsLobbySceneActive())
		{
			NotifyVipDailyIncome(vipIncomeData);
		}
		else // Wait for LobbyStart
		{
			_isWaitLobbyForDailyVipBonus = true;
		}
	}

	/// <summary>
	/// With no argument, the stored last income is used. If there is none, it logs and returns
	/// without clearing the waiting flag.
	/// </summary>
	private void NotifyVipDailyIncome(VipDailyIncomeData vipIncomeData = null)
	{
		if (vipIncomeData == null)
		{
			vipIncomeData = _lastVipIncomeData;
		}

		if (vipIncomeData == null)
		{
			Debug.LogErrorFormat("NotifyVipDailyIncome. Error: vipIncomeData == null");
			return;
		}

		_isWaitLobbyForDailyVipBonus = false;
		ActionVipDailyIncome(vipIncomeData);
	}

	private void OnVipSubscriptionCanceled()
	{
		CustomEventDelegate.OnEvent(new CEAnalytics()
		{
			EventName = AnalyticsEventName.SubsStatus_v1,
			IsHasEventValue = true,
			Parameters = new Dictionary<string, object>()
				{
					{
						string.Format("Cancel_{0}", _playerData.lastVipBought),
						string.Format("Level{0:00}", _playerEntity.GetCurrentRankLevel())
					}
				},
			EventValue = 1f
		});

		// Going to None also clears the stored VIP time in the player data.
		GoToState(VipState.None);

		if (SFSX2Manager.Instance.IsInBattleRoom())
		{
			_isShowCanceledSubscription = true;
		}
		else
		{
			_isShowCanceledSubscription = false;
			ActionVipSubscriptionCanceled();
		}
	}

	/// <summary>
	/// The analytics branch reads IsVip before the state changes, so "Continue" means VIP was
	/// already active and "Start" means it was not.
	/// </summary>
	private void OnVipPurchase(VipsBalanceData vipData)
	{
		if (vipData.isSubscription)
		{
			CustomEventDelegate.OnEvent(new CEAnalytics()
			{
				EventName = AnalyticsEventName.SubsStatus_v1,
				IsHasEventValue = true,
				Parameters = new Dictionary<string, object>()
				{
					{
						string.Format("Start_{0}", vipData.id),
						string.Format("Level{0:00}", _playerEntity.GetCurrentRankLevel())
					}
				},
				EventValue = 1f
			});
		}
		else
		{
			
			//______ Continue or First
			if (IsVip())
			{
				CustomEventDelegate.OnEvent(new CEAnalytics()
				{
					EventName = AnalyticsEventName.VipStatus_v1,
					IsHasEventValue = true,
					Parameters = new Dictionary<string, object>()
					{
						{
							string.Format("Continue_{0}", vipData.id),
							string.Format("Level{0:00}", _playerEntity.GetCurrentRankLevel())
						}
					},
					EventValue = 1f
				});
			}
			else
			{
				CustomEventDelegate.OnEvent(new CEAnalytics()
				{
					EventName = AnalyticsEventName.VipStatus_v1,
					IsHasEventValue = true,
					Parameters = new Dictionary<string, object>()
					{
						{
							string.Format("Start_{0}", vipData.id),
							string.Format("Level{0:00}", _playerEntity.GetCurrentRankLevel())
						}
					},
					EventValue = 1f
				});
			}
		}

		CustomEventDelegate.OnEvent(new CEAchievements()
		{ 
			AchievementEventType = vipData.durationDays == 30 ? AchievementEventType.VIP30 : AchievementEventType.VIP7
		}
		);
		// Captured before GoToState, because afterwards IsVip is always true.
		bool isFirstVipPurchase = !IsVip();
		GoToState(vipData.isSubscription ? VipState.Subscription : VipState.Time);
		ActionVipPurchased(vipData, isFirstVipPurchase);

		// The daily award is applied after the state change and the purchase callback.
		_playerEntity.ApplyDailyVipAward(vipData);
	}

	private void OnSubscriptionEndingOK()
	{
		Debug.LogFormat("OnSubscriptionEndingOK.");
		// GoToState(Time) also clears the subscription flag in the player data, so the tick
		// handler starts checking vipEndTime.
		GoToState(VipState.Time);
	}

	private void OnTickVipTimer()
	{
		// Expiry is checked only in Time state with a nonzero end time, and only once server time
		// is strictly past the end.
		if (_playerData.vipEndTime == 0)
		{
			return;
		}

		if (GetVipState() != VipState.Time)
		{
			return;
		}

		if (_timerEntity.GetServerTimeSeconds() > _playerData.vipEndTime)
		{
			GoToState(VipState.None);
			if (SFSX2Manager.Instance.IsInBattleRoom())
			{
				_isShowVipFinished = true;
			}
			else
			{
				_isShowVipFinished = false;
				ActionVipFinished();
			}
		}
	}

	/// <summary>
	/// Moves to Subscription without writing player data, because GoToState has no branch for that
	/// state.
	/// </summary>
	public void ReactivateVip()
	{
		Debug.Log("ReactivateVip");
		GoToState(VipState.Subscription);
	}

	private void GoToState(VipState vipState)
	{
		// Re-entering the current state is a no-op, so listeners never get a repeated callback and
		// player data is not reset again.
		if (_vipState == vipState)
		{
			return;
		}

		Debug.LogFormat("VipModel->GoToState: {0}", vipState);

		switch (vipState)
		{
			case VipState.None:
				_playerData.ResetVipTime();
				break;
			case VipState.Time:
				_playerData.SetVipSubscriptionActive(false);
				break;
			default:
				break;
		}

		// The field is updated before the callback, so listeners that call GetVipState see the new
		// state.
		_vipState = vipState;
		ActionVipStateChange(vipState);
	}

}
