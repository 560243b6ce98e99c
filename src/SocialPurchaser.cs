/*
 * Sends purchases for web social platforms to the page through `Application.ExternalEval`.
 * `PurchaseProduct` runs the base purchase first and stops there in the editor. Otherwise it sends
 * `VipsBalanceData` items down the subscription path and everything else down the order path. Both
 * paths pick a JavaScript call by the current `PlatformSocial` value and pass string arguments
 * through `EscapeJs`, because they are embedded in single-quoted literals.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class SocialPurchaser : Purchaser
{
    public SocialPurchaser(INetworkProvider netEntity, IStaticData staticData, IShopEntity shop)
        : base(netEntity, staticData, shop)
    {
    }

    public override void PurchaseProduct(Purchasable purchaseData)
    {
        base.PurchaseProduct(purchaseData);
        if (Application.isEditor)
            return;
        
        if (purchaseData is VipsBalanceData)
        {
            SubmitSubscription(purchaseData);
        }
        else
        {
            HandlePurchase(purchaseData);
        }
    }

    /// <summary>
    /// The internal platform is handled here and never reaches `SubmitOrder`. Without purchase data
    /// it calls the page's argument-less `SubmitOrder()`; with purchase data it validates the item
    /// directly with a fixed receipt string.
    /// </summary>
    private void HandlePurchase(Purchasable purchaseData)
    {
        PlatformSocial platform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();
        if (platform == PlatformSocial.torvelin)
        {
            Debug.Log("purchasing for torvelin social platform");
            if(purchaseData == null)
            {
                string cmd = "SubmitOrder();";
                Application.ExternalEval(cmd);
            }
            else
            {
                ValidatePurchase(purchaseData.itemId, "receipt dummy");
            }
                
            return;
        }
        
        // Other platforms dereference `purchaseData` here, so they need a non-null item.
        Debug.LogFormat("Call social platform payment itemId = {0}; displayName = {1}; realPrice = {2}", purchaseData.itemId, purchaseData.displayName, purchaseData.realPrice);
        SubmitOrder(purchaseData);
    }

    private void SubmitSubscription(Purchasable purchaseData)
    {
        string cmd = string.Empty;
        var itemId = purchaseData.itemId;
        PlatformSocial platform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();
        Debug.LogFormat("SubmitSubscription {0}. item: {1}", platform, itemId);
        Debug.Log("exit full screen mode");
        // Full-screen mode is left before the page script is called, since the payment dialog is
        // shown by the page.
        Screen.fullScreen = false;

        // Only two platforms get a subscription call, one of which also passes the price. The
        // remaining known platforms do nothing, and unknown values log an error.
        switch (platform)
        {
            //partners platform
            case PlatformSocial.vk:
                cmd = "SubmitSubscription('{0}');";
                Application.ExternalEval(string.Format(cmd, EscapeJs(itemId)));
                break;
            case PlatformSocial.rambler:
                break;
            case PlatformSocial.ok:
                cmd = "SubmitSubscription('{0}','{1}');";
                Application.ExternalEval(string.Format(cmd, EscapeJs(itemId), purchaseData.realPrice));
                break;
            case PlatformSocial.mm:
                break;
            //internal platform
            case PlatformSocial.torvelin:
                break;
            //editor is not mean anything; it`s just for test
            case PlatformSocial.editor:
                Debug.Log("PlatformSocial.editor running in editor");
                break;
            default:
                Debug.LogError("Unknown platform for payment gateway");
                break;
        }
    }

    private void SubmitOrder(Purchasable purchaseData)
    {
        Screen.fullScreen = false;

        string cmd = string.Empty;

        PlatformSocial platform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();
        Debug.Log("SubmitOrderSocialPlatform "+platform);
        Debug.LogFormat("itemId = {0}; displayName = {1}; realPrice = {2}", purchaseData.itemId, purchaseData.displayName, purchaseData.realPrice);

        Debug.Log("exit full screen mode");
        // Two platforms pass only the item id. Two others also pass the escaped display name and
        // the price. The internal platform only logs an error here.
        switch (platform)
        {
            //partners platform
            case PlatformSocial.vk:
                cmd = "SubmitOrder('{0}');";
                Application.ExternalEval(string.Format(cmd, EscapeJs(purchaseData.itemId)));
                break;
            case PlatformSocial.rambler:
                cmd = "SubmitOrder('{0}');";
                Application.ExternalEval(string.Format(cmd, EscapeJs(purchaseData.itemId)));
                break;
            case PlatformSocial.ok:
                cmd = "SubmitOrder('{0}','{1}','{2}')";
                Application.ExternalEval(string.Format(cmd, EscapeJs(purchaseData.itemId), EscapeJs(purchaseData.displayName), purchaseData.realPrice));
                break;
            case PlatformSocial.mm:
                cmd = "SubmitOrder('{0}','{1}','{2}')";
                Application.ExternalEval(string.Format(cmd, EscapeJs(purchaseData.itemId), EscapeJs(purchaseData.displayName), purchaseData.realPrice));
                break;
            //internal platform
            case PlatformSocial.torvelin:
                Debug.LogError("Torvelin payment only server");
                break;
            //editor is not mean anything; it`s just for test
            case PlatformSocial.editor:
                Debug.Log("PlatformSocial.editor running in editor");
                break;
            default:
                Debug.LogError("Unknown platform for payment gateway");
                break;
        }

    }

    /// <summary>
    /// Backslashes are doubled first so the backslashes added by the later replacements are not
    /// escaped again. Example: `it's` becomes `it\'s`. Null gives an empty string.
    /// </summary>
    private static string EscapeJs(object value)
    {
        if (value == null)
            return string.Empty;

        return value.ToString()
            .Replace("\\", "\\\\")
            .Replace("'", "\\'")
            .Replace("\r", "\\r")
            .Replace("\n", "\\n");
    }

    protected override void ConfirmPurchase(string productId)
    {
    }
}
