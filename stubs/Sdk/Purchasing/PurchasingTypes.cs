// Stand-in for UnityEngine.Purchasing (Unity IAP): the enums, the listener and controller interfaces, and the empty MiniJSON namespace src/ imports.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    /// <summary>
    /// This stub has only these members; Unity's controller also starts purchases by product id
    /// string and can fetch more products.
    /// </summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// This is empty in the stub, while Unity's extension provider offers GetExtension&lt;T&gt;()
    /// for store-specific extensions.
    /// </summary>
    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    /// <summary>Store names for IDs entries.</summary>
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
}

namespace UnityEngine.Purchasing.MiniJSON { internal static class NamespaceMarker { } }
