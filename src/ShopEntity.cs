/*
 * Applies shop purchases to the player. Store packs and VIP subscriptions are credited locally and
 * announced through events and analytics. Ticket packs are bought with hard currency. Avatar
 * purchases complete only after the server confirms them. Currency changes go through
 * `IResourcesEntity`, and the player data is persisted through `IPlayerEntity`. Avatar buying is
 * two-step: `BuyAvatar` records the id as pending and sends the request, then `OnBoughtAvatar`,
 * subscribed in the constructor and removed in `Dispose`, clears it and debits the price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.MiniJSON;

public class ShopEntity : IShopEntity {

	/// <summary>
	/// Events start with empty handlers, so they can be invoked without a null check.
	/// </summary>
	public event Action ActionAddedEquipment = () => {};
	public event Action<InappsBalanceData> ActionPurchaseInapp = (a) => {};
	public event Action<VipsBalanceData> ActionPurchaseVip = (a) => {};

	private INetworkProvider _networkProvider;
	private IStaticData _staticData;
	private IResourcesEntity _resources;
	private ITickable _timers;
	private IPlayerEntity _player;

	/// <summary>
	/// Avatar ids sent to the server whose success response has not arrived yet; it blocks
	/// duplicate requests for the same avatar.
	/// </summary>
	private List<String> _buyPendingAvatarsList = new List<String>();
	public ShopEntity(INetworkProvider networkProvider, IStaticData staticData, IPlayerEntity player, IResourcesEntity resources, ITickable timers)
	{
		_networkProvider = networkProvider;
		_staticData = staticData;
		_resources = resources;
		_timers = timers;
		_player = player;

		_networkProvider.EventsAgregator.BuyAvatarEvent.ResponseSuccess += OnBoughtAvatar;
	}

	public void Dispose()
	{
		if (_networkProvider != null)
		{
			_networkProvider.EventsAgregator.BuyAvatarEvent.ResponseSuccess -= OnBoughtAvatar;
		}
	}

	/// <summary>
	/// Active while the stored upgrade end time is not before server time and the upgrade id still
	/// resolves in static data. `leftTimeSeconds` may come back negative once expired, for example
	/// end 1000 and now 1200 gives -200 and false.
	/// </summary>
	public bool WeaponIsUpgrade(ref long leftTimeSeconds)
	{
		leftTimeSeconds = 0;
		bool isActive = false;

		if (_player.GetData () == null) {
			return isActive;
		}
		string idUpgrade = _player.GetData ().weaponUpgrade;

		if (!string.IsNullOrEmpty(idUpgrade))
		{
			WeaponUpgradesBalanceData data =_staticData.GetUpgradeWeaponDataFromID (idUpgrade);
			if (data != null)
			{
				long timeOver = 0;
				timeOver = _player.GetData().weaponUpgradeTime;
				leftTimeSeconds = timeOver - _timers.GetServerTimeSeconds ();
				if (leftTimeSeconds >= 0)
				{
					isActive = true;
				}
			}
		}

		return isActive;
	}

	/// <summary>
	/// Armor counterpart of `WeaponIsUpgrade`, with the same timing rule and negative remainder.
	/// </summary>
	public bool ArmorIsUpgrade(ref long leftTimeSeconds)
	{
		leftTimeSeconds = 0;
		bool isActive = false;

		if (_player.GetData () == null) {
			return isActive;
		}
		string idUpgrade = _player.GetData ().armoryUpgrade;

		if (!string.IsNullOrEmpty(idUpgrade))
		{
			ArmoryUpgradesBalanceData data =_staticData.GetUpgradeArmorDataFromID (idUpgrade);
			if (data != null)
			{
				long timeOver = 0;
				timeOver = _player.GetData().armoryUpgradeTime;
				leftTimeSeconds = timeOver - _timers.GetServerTimeSeconds ();
				if (leftTimeSeconds >= 0)
				{
					isActive = true;
				}
			}
		}

		return isActive;
	}

	public void ApplyPurchaseVip(VipsBalanceData vipBalanceData)
	{
		Debug.LogFormat("ApplyPurchaseVip id: {0}", vipBalanceData.id);

		var playerData = _player.GetData();
		playerData.SetupLastVip(vipBalanceData);
		 
		CustomEventDelegate.OnEvent(new CEAnalyticsBusiness
		{
			cartType = "shop",
			amount = Mathf.RoundToInt(vipBalanceData.storePrice),
			currency = "USD",
			itemId = vipBalanceData.id,
			itemType = AnalyticsBusinesItemType.vip
		});	

		ActionPurchaseVip (vipBalanceData);
	}

	public void ApplyPurchasePack(string packId)
	{
		Debug.Log ("ApplyPurchasePack id = " + packId);

		AnalyticsResoucesCurrency currency = AnalyticsResoucesCurrency.notdefined;
		AnalyticsBusinesItemType bayItem = AnalyticsBusinesItemType.notdefined;
		int packAmount = 0;

		// Unknown ids leave `data` null, which skips all crediting and only logs an error.
		InappsBalanceData data = _staticData.GetInappsData().Find(f=>f.id==packId);

		int moneyCount = data != null ? data.money : 0;
		int realCount = data != null ? data.real : 0;
		int ticketCount = data != null ? data.ticket : 0;
		if (data!=null)
		{
			// Each currency is credited without persisting. When a pack holds several currencies,
			// the later blocks overwrite the analytics currency, item type and amount, so tickets
			// take precedence over hard currency, which takes precedence over soft currency.
			if (moneyCount > 0)
			{
				_resources.CreditMoney(moneyCount, false);
				currency = AnalyticsResoucesCurrency.money;
				bayItem = AnalyticsBusinesItemType.moneyPack;
				packAmount = moneyCount;
				CustomEventDelegate.OnEvent (new CEAchievements () {
					AchievementEventType = AchievementEventType.MONEYBUYER,
					Count = moneyCount
				});
			}

			if (realCount > 0)
			{
				_resources.CreditReal(realCount, false);
				currency = AnalyticsResoucesCurrency.gold;
				bayItem = AnalyticsBusinesItemType.goldPack;
				packAmount = realCount;
				CustomEventDelegate.OnEvent (new CEAchievements () {
					AchievementEventType = AchievementEventType.GOLDBUYER,
					Count = realCount
				});
			}

			if (ticketCount > 0)
			{
				_resources.CreditTickets(ticketCount, false);
				currency = AnalyticsResoucesCurrency.tickets;
				bayItem = AnalyticsBusinesItemType.ticketPack;
				packAmount = ticketCount;
				CustomEventDelegate.OnEvent (new CEAchievements () {
					AchievementEventType = AchievementEventType.TICKETBUYER,
					Count = ticketCount
				});
			}

			// `UpdateData` is called here only for packs without outfits; otherwise `ApplyOutfits`
			// is called instead.
			if (data.outfits.Count > 0)
			{
				_player.ApplyOutfits (data.id, data.outfits);
			}
			else
			{
				_player.UpdateData ();
			}

			ActionPurchaseInapp (data);

			CustomEventDelegate.OnEvent (new CEAnalyticsBusiness () {
				cartType = "shop",
				amount = Mathf.RoundToInt (data.storePrice),
				currency = "USD",
				itemId = data.id,
				itemType = bayItem
			});

			CustomEventDelegate.OnEvent (new CEAnalyticsResources () {
				flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
				amount = packAmount,
				resourceCurrency = currency,
				itemId = data.id,
				itemType = AnalyticsItemType.purchaseShop
			});
			CustomEventDelegate.OnEvent (new CEAnalytics () {
				EventName = AnalyticsEventName.BillingPackBought_v1,
				IsHasEventValue = false,
				Parameters = new System.Collections.Generic.Dictionary<string, object> () {
					{ data.id, null }
				}
			});
		}
		else
		{
			Debug.LogError("packId " + packId + " not found in staticData");
		}
	}

	public void BuyTicketsPack(bool isBuyInLobby, int amount, Action succes)
	{
		// Packs are looked up by their ticket amount, so the first settings entry with that amount
		// wins.
		var ticketsPack = _staticData.GetSettings().tickets.items.Find(f=>f.packAmount==amount);
		if (ticketsPack == null)
		{
			Debug.LogErrorFormat("BuyTicketsPack. Error: ticketsPack == null for amount: {0}. isBuyInLobby: {1}", amount, isBuyInLobby);
			return;
		}

		var realPrice = ticketsPack.realPrice;
		var amountTickets = ticketsPack.packAmount;

		if (realPrice > 0 && !MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.CheckEnoughReal(realPrice))
		{
			return;
		}
		// The analytics item id names either the lobby or the level of the last battle.
		var itemId = isBuyInLobby?
			"ticketsPack_Lobby":
			"ticketsPack_" + MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName;
		
		var fromLobby = (AnalyticsResoucesCurrency)(_player.GetData()
			.resource_real > 0
				? AnalyticsResoucesCurrency.gold
				: AnalyticsResoucesCurrency.goldBonus);
		
		CustomEventDelegate.OnEvent(new CEAnalyticsResources
		{
			flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
			amount = amountTickets,
			resourceCurrency = AnalyticsResoucesCurrency.tickets,
			itemId = itemId,
			itemType = AnalyticsItemType.purchaseInGame
		});
		CustomEventDelegate.OnEvent(new CEAnalyticsResources {
			flowType = GameAnalyticsSDK.GAResourceFlowType.Sink,
			amount = realPrice,
			resourceCurrency = fromLobby,
			itemId = itemId,
			itemType =  AnalyticsItemType.purchaseInGame
		});

		CustomEventDelegate.OnEvent (new CEAnalytics () {
			EventName = AnalyticsEventName.TicketsBought_v1,
			IsHasEventValue = true,
			EventValue = realPrice,
			Parameters = new Dictionary<string, object> () { { itemId, fromLobby.ToString() } }
		});
		
		// Balances change and are saved locally, and the success callback runs, before the server
		// is told about the purchase.
		_resources.DebitReal(realPrice);
		_resources.CreditTickets(amountTickets);
		_player.UpdateData();

		if (succes != null)
		{
			succes();
		}

		_networkProvider.BuyTicketsPack(isBuyInLobby, amount);
	}
		
	
	/// <summary>
	/// Only checks affordability here; hard-currency price takes precedence over soft. Free avatars
	/// are sent without a check. No currency moves until `OnBoughtAvatar`.
	/// </summary>
	public void BuyAvatar(string uavatar)
	{
		if (_buyPendingAvatarsList.Contains(uavatar))
		{
			return;
		}

		AvatarsBalanceData avatarBalanceData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAvatarDataById(uavatar);
		int cost = 0;
		if (avatarBalanceData.realPrice > 0)
		{
			cost = avatarBalanceData.realPrice;
			if (!MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.CheckEnoughReal(cost))
			{
				return;
			}
		}
		else if (avatarBalanceData.moneyPrice > 0)
		{
			cost = avatarBalanceData.moneyPrice;
			if (!MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.CheckEnoughMoney(cost))
			{
				return;
			}
		}

		Debug.LogFormat("ShopEntity->BuyAvatar. avatarId: {0}.", uavatar);
		_buyPendingAvatarsList.Add(uavatar);
		_networkProvider.BuyAvatar(uavatar);
	}

	/// <summary>
	/// Runs on the server's success response. An id that is not pending is logged but still
	/// charged.
	/// </summary>
	private void OnBoughtAvatar(String avatarId)
	{
		if (_buyPendingAvatarsList.Contains(avatarId))
		{
			_buyPendingAvatarsList.Remove(avatarId);
		}
		else
		{
			Debug.LogErrorFormat("ShopEntity->OnBoughtAvatar. Error: avatarId {0} not in buyPendingAvatarsList", avatarId);
		}

		AvatarsBalanceData avatarBalanceData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAvatarDataById(avatarId);
		if (avatarBalanceData == null)
		{
			Debug.LogErrorFormat("OnBoughtAvatar. Error: avatarBalanceData == null for avatarId: {0}", avatarId);
			return;
		}

		// Hard-currency price takes precedence. A zero price ends here with no debit, analytics or
		// notice.
		int cost = avatarBalanceData.realPrice > 0 ? avatarBalanceData.realPrice : avatarBalanceData.moneyPrice > 0 ? avatarBalanceData.moneyPrice : 0;
		AnalyticsResoucesCurrency currency = AnalyticsResoucesCurrency.notdefined;
		if (cost == 0)
		{
			return;
		}

		if (avatarBalanceData.realPrice > 0)
		{
			_resources.DebitReal(cost, true);
			// The currency label is chosen after the debit, so it reflects the balance left over.
			currency = (AnalyticsResoucesCurrency)(_player.GetData().resource_real > 0
				? AnalyticsResoucesCurrency.gold
				: AnalyticsResoucesCurrency.goldBonus);
		}
		else if (avatarBalanceData.moneyPrice > 0)
		{
			_resources.DebitMoney(cost, true);
			currency = (AnalyticsResoucesCurrency)(_player.GetData().resource_money > 0
				? AnalyticsResoucesCurrency.money
				: AnalyticsResoucesCurrency.moneyBonus);
		}
		
		CustomEventDelegate.OnEvent (new CEAnalyticsResources () {
			flowType = GameAnalyticsSDK.GAResourceFlowType.Sink,
			amount = cost,
			resourceCurrency = currency,
			itemId = avatarId,
			itemType =  AnalyticsItemType.purchaseInGame
		});
		CustomEventDelegate.OnEvent (new CEAnalytics () {
			EventName = AnalyticsEventName.AvatarBought_v1,
			IsHasEventValue = true,
			EventValue = cost,
			Parameters = new Dictionary<string, object> () { { avatarId, currency.ToString() } }
		});
		
		MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.Buy, Localization.CheckKey("TK_BUY_EVENT_DESC")+" "+Localization.CheckKey("TK_SHOP_BUY_AVATAR_DESC"), string.Empty);
	}
}
