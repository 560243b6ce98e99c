/*
 * Sends purchase receipts to the game server and applies the server's reply. ValidatePurchase
 * passes an id and receipt to the network provider. The constructor subscribes PurchaseComplete to
 * that provider's payment success event, so the reply arrives there, and Clear or Dispose removes
 * that subscription again. PurchaseComplete credits the wallet and shop, hands non-VIP packs to
 * the subclass's ConfirmPurchase, and then raises ActionPurchaseComplete with the pack id.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class SubsSubscriptionValidate
{
	public SubsSubscriptionValidate (string transactionID, string payload)
	{
		TransactionID = transactionID;
		Payload = payload;
	}
	public string TransactionID {get;set;}
	public string Payload {get;}
}
public class Purchasable {
	public string itemId;
	public string displayName;
	public int realPrice;
}

public abstract class Purchaser : IPurchaser, IDisposable {
    private IStoreController _storeController;
    private IExtensionProvider storeExtensionProvider;
    
    protected INetworkProvider _netEntity;
    protected IShopEntity _shop;
    protected IStaticData _staticData;

    private string productNameGooglePlaySubscription = "com.privatia.wolfpack";
    private string productIDSubscription = "subs_test";

    /// <summary>
    /// Starts with an empty handler, so Invoke works even when nothing has subscribed.
    /// </summary>
    public event Action<string> ActionPurchaseComplete = a => {};

    public Purchaser(INetworkProvider netEntity, IStaticData staticData, IShopEntity shop)    {
        _netEntity = netEntity;
        _shop = shop;
        _staticData = staticData;
        _netEntity.EventsAgregator.ExecutePaymentEvent.ResponseSuccess += PurchaseComplete;
    }
    public void Dispose()  {
        Clear();
    }
    /// <summary>
    /// Overrides must keep this unsubscription, or the provider's event keeps this instance
    /// reachable and still calls PurchaseComplete after disposal.
    /// </summary>
    public virtual void Clear() {
        if (_netEntity != null) {
            _netEntity.EventsAgregator.ExecutePaymentEvent.ResponseSuccess -= PurchaseComplete;
        }
    }
    /// <summary>
    /// The base version only logs the purchase; a null argument returns before logging.
    /// </summary>
    public virtual void PurchaseProduct(Purchasable purchaseData) {
        if(purchaseData == null)
            return;

        Debug.LogFormat("BuyProductID platform = {0}. ID: {1}. name: {2}. price: {3}",
            MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform(),
            purchaseData.itemId,
            purchaseData.displayName,
            purchaseData.realPrice);

    }
    public void ValidatePurchase(string id, string receipt)     {
        Debug.Log ("ValidatePurchase id = " + id + "; receipt = " + receipt);
        _netEntity.ExecutePayment (id, receipt);
    }
    /// <summary>
    /// A result of 0 is handled as success. A result of 351 calls PurchaseProduct with null, which
    /// the base version ignores, so an override decides what happens. Any other code is only logged
    /// as an error.
    /// </summary>
    public virtual void PurchaseComplete(int result, string packId, string transactionID, string payload) {
        Debug.Log("Purchase server respond: " + result);
        Debug.Log("packid = " + packId);
        Debug.Log("transactionID = " + transactionID);
        Debug.Log("payload = " + payload);
        if(result == 0){
            Debug.LogFormat("PurchaseComplete SUCCEESS, platform: {0}",
                MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform());
            var vipData = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetVipData(packId);
            // Packs with no VIP entry, and VIP packs that are not subscriptions, are added to the
            // player's wallet.
            if(vipData == null || (vipData != null && !vipData.isSubscription))
                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.AddWalletPack(packId);
            // Only non-VIP packs reach ConfirmPurchase; every VIP pack, subscription or not, goes
            // to ApplyPurchaseVip instead.
            if (vipData == null)
            {
                _shop.ApplyPurchasePack (packId);
                ConfirmPurchase (packId);
            }
            else
                _shop.ApplyPurchaseVip (vipData);
            ActionPurchaseComplete.Invoke (packId);
        }else if(result == 351){
            PurchaseProduct (null);
        }else{
            Debug.LogError("PURCHASE FAILED WITH ERROR: " + result);
        }
    }
    protected abstract void ConfirmPurchase(string productId);

}
