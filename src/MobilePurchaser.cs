/*
 * Connects the game shop to Unity IAP on a device. The constructor registers the consumable inapps
 * and, on Android or iOS, the enabled VIP subscriptions, then starts store initialization with
 * this object as listener. When the store calls OnInitialized, the controller is stored and shared
 * with GameEnvironment, receipts of owned subscriptions go to the server for validation, and
 * PurchaserLoadingFinished is raised. PurchaseProduct starts a purchase only after initialization.
 * ProcessPurchase passes each receipt to ValidatePurchase and leaves consumables pending until
 * ConfirmPurchase confirms them by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

public class MobilePurchaser : Purchaser, IStoreListener
{
	public event Action PurchaserLoadingFinished;

	/// <summary>
	/// Null until OnInitialized sets it, and IsInitialized needs both store fields to be set.
	/// </summary>
	private IStoreController _storeController;
	private IExtensionProvider _storeExtensionProvider;

	/// <summary>
	/// Init runs at once, so GameEnvironment's LobbyModel and VipModel must already exist when this
	/// object is constructed.
	/// </summary>
	public MobilePurchaser(INetworkProvider netEntity, IStaticData staticData, IShopEntity shop) : base(netEntity,staticData,shop)
	{
		Debug.Log("MobilePurchaser create");
		Init();
	}

	public override void Clear()
	{
		base.Clear();
		// Removes every subscriber, so listeners must subscribe again after a Clear.
		PurchaserLoadingFinished = null;
	}

	public override void PurchaseProduct(Purchasable purchaseData)
	{
		base.PurchaseProduct(purchaseData);
		// The base call runs first even in the editor or with null data. Returning here keeps the
		// editor from ever reaching the store.
		if (Application.isEditor || purchaseData == null) return;

		if (IsInitialized())
		{
			// The lookup gives null for an id that Init never registered, which leads to the error
			// log below.
			var product = _storeController.products.WithID(purchaseData.itemId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				_storeController.InitiatePurchase(product);
			}
			else
			{
				Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase id = " + (product != null ? product.definition.id : purchaseData.itemId));
			}
		}
		else
		{
			Debug.LogError("purchasing store not initialized");
			// Shown while initialization is still pending or after it failed. The dialog callback
			// does nothing.
			MsgError.Open(Localization.CheckKey("TK_ERROR_PURCHASER_TITLE"), Localization.CheckKey("TK_ERROR_PURCHASER_DESC"), () => { });
		}
	}

	private void Init()
	{
		Debug.Log("MobilePurchaser Init");
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		var inapps = _staticData.GetInappsData();
		var vips = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetCurrentVipsList();

		var runtimePlatform = Application.platform;

		Debug.Log("add Consumable products count = " + inapps.Count);
		foreach (var item in inapps)
		{
			builder.AddProduct(item.id, ProductType.Consumable);
			Debug.Log("add product in store id : " + item.id);
		}

		// Other platforms register only the consumable inapps, with no subscriptions.
		if (runtimePlatform == RuntimePlatform.Android || runtimePlatform == RuntimePlatform.IPhonePlayer)
		{
			Debug.LogFormat("add ProductType.Subscription platform v3 : ",runtimePlatform);
			foreach (var item in vips)
			{
				if (!item.enabled)
				{
					Debug.Log("subscription disable : " + item.id);
					continue;
				}
				Debug.Log("add Subscription " + item.id);
				// The same id is mapped for both Google Play and the App Store, so the product ids
				// in both stores must equal item.id.
				builder.AddProduct(item.id, ProductType.Subscription, new IDs
					{
							{ item.id, GooglePlay.Name },
							{ item.id, AppleAppStore.Name }
					});
			}
		}

		// Asynchronous: the result comes back through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		return _storeController != null && _storeExtensionProvider != null;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		this._storeController = controller;

		MonoBehaviourSingleton<GameEnvironment>.Instance.StoreController = controller;

		this._storeExtensionProvider = extensions;

		Debug.Log("show products id after Initialized in store count = " + controller.products.all.Length);
		foreach (var item in controller.products.all)
		{
			Debug.Log("-----------------------------");
			Debug.LogFormat("init product id = [{0}],  isoCurrencyCode = [{1}], localizedDescription = [{2}]localizedPrice = [{3}]localizedPriceString = [{4}]localizedTitle = [{5}]transactionId = [{6}]hasReceipt = [{7}]",
				item.definition.id, item.metadata.isoCurrencyCode, item.metadata.localizedDescription, item.metadata.localizedPrice.ToString(), item.metadata.localizedPriceString, item.metadata.localizedTitle, item.transactionID, item.hasReceipt.ToString());
		}

		Debug.Log("Subscription Validate");
		// Only subscriptions that have a receipt are sent. For example, a consumable with a
		// receipt, a subscription with a receipt and a subscription without one give one entry.
		var hasReceiptList = controller.products.all.ToList().FindAll(f => f.hasReceipt && f.definition.type == ProductType.Subscription);
		Debug.Log("hasReceiptList count = " + hasReceiptList.Count);

		var subList = new List<SubsSubscriptionValidate>();
		foreach (var item in hasReceiptList)
		{
			var subsValidate = new SubsSubscriptionValidate(item.transactionID, item.receipt);
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// On iOS an empty transaction id is sent as "noID" instead.
				if (string.IsNullOrEmpty(subsValidate.TransactionID)) subsValidate.TransactionID = "noID";
			}
			Debug.Log("item id = " + item.definition.id + " is Subscription : Validate");
			subList.Add(subsValidate);
		}

		Debug.Log("send Subscription Validate count = " + subList.Count);
		// The handler is attached before the request so the reply is not missed, and
		// ValidateResponse detaches it after the first success.
		_netEntity.EventsAgregator.SubscriptionValidateEvent.ResponseSuccess += ValidateResponse;
		_netEntity.SubscriptionValidate(subList);

		// Raised right after the request is sent, without waiting for the validation reply.
		if (PurchaserLoadingFinished != null)
			PurchaserLoadingFinished();

		MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GenerateActionWalletUpdate();

	}

	void ValidateResponse(int result, bool isVip)
	{
		Debug.Log("MobilePurchser result = " + result + "; isVip = " + isVip);
		// Detaching here means a later initialization attaches the handler once more, not twice.
		_netEntity.EventsAgregator.SubscriptionValidateEvent.ResponseSuccess -= ValidateResponse;
		if (isVip)
		{
			// The VIP is reactivated only when the server reports isVip; result is only logged.
			MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ReactivateVip();
		}

	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Nothing retries, so the store fields stay null: PurchaseProduct then shows the error
		// dialog and ConfirmPurchase only logs.
		Debug.LogError("Error: OnInitializeFailed InitializationFailureReason: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Debug.Log("ProcessPurchase transactionID = " + args.purchasedProduct.transactionID);

		Debug.Log("id = " + args.purchasedProduct.definition.id);
		Debug.Log("storeSpecificId = " + args.purchasedProduct.definition.storeSpecificId);
		Debug.Log("availableToPurchase = " + args.purchasedProduct.availableToPurchase);
		Debug.Log("-------metadata--------");
		Debug.Log("localizedPriceString = " + args.purchasedProduct.metadata.localizedPriceString);
		Debug.Log("isoCurrencyCode = " + args.purchasedProduct.metadata.isoCurrencyCode);
		Debug.Log("localizedDescription = " + args.purchasedProduct.metadata.localizedDescription);
		Debug.Log("localizedPrice = " + args.purchasedProduct.metadata.localizedPrice);
		Debug.Log("localizedTitle = " + args.purchasedProduct.metadata.localizedTitle);
		Debug.Log("hasReceipt = " + args.purchasedProduct.hasReceipt);
		Debug.Log("-------Receipt--------");

		// A purchase with no receipt is still validated, with an empty string.
		var receipt = string.Empty;

		if (args.purchasedProduct.hasReceipt)
		{
			receipt = args.purchasedProduct.receipt;
		}
		Debug.Log("receipt = [" + receipt + "]");

		if (string.IsNullOrEmpty(receipt))
		{
			Debug.LogError("Receipt not found, validating with empty receipt");
		}

		ValidatePurchase(args.purchasedProduct.definition.id, receipt);

		// Consumables stay open in Unity IAP until ConfirmPurchase calls ConfirmPendingPurchase.
		// Every other type is completed here at once.
		return args.purchasedProduct.definition.type == ProductType.Consumable ? 
			PurchaseProcessingResult.Pending : PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		// The user sees a localized failure dialog, and the reason is only logged.
		MsgInfo.Open(StringExtensions.Localize("TK_PURCHASE_FAILED_TITLE"), StringExtensions.Localize("TK_PURCHASE_FAILED_DESC"));
	}

	protected override void ConfirmPurchase(string productId)
	{
		Debug.Log("ConfirmPurchase");
		if (_storeController != null)
		{
			// The product is found again by its definition id, which must match the id given to
			// ValidatePurchase.
			_storeController.ConfirmPendingPurchase(_storeController.products.WithID(productId));
		}
		else
		{
			Debug.LogError("Error: Purchases FAIL. Not initialized.");
		}
	}
}
