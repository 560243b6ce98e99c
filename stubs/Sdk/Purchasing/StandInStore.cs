// Stand-in for the app store behind Unity IAP. It answers UNPAID: every InitiatePurchase ends in
// listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined) on the next frame. No key, date,
// setting or product id changes that. Only a test's own call can make it complete a purchase:
//     StandInStore.CompleteNextPurchaseForTest(string receipt)
// after which the NEXT InitiatePurchase calls listener.ProcessPurchase with that receipt (and a new transaction id)
// instead of failing; the one after that fails again. A purchase left Pending stays open until
// ConfirmPendingPurchase(product). Products carry the price and currency of the store's catalogue (products.json), no texts.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Stubs.Sdk;

namespace UnityEngine.Purchasing
{
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        internal const string Name = "StandInStore";

        private static string _receiptForNextPurchase;
        private static int _transactions;

        private readonly IStoreListener _listener;
        private readonly HashSet<Product> _pending = new HashSet<Product>();

        public ProductCollection products { get; }

        private StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d)));
            string catalogue = Path.Combine(System.AppContext.BaseDirectory, "Sdk", "Purchasing", "products.json");
            foreach (JObject row in JArray.Parse(File.ReadAllText(catalogue)))
            {
                Product product = products.WithID((string)row["id"]);
                if (product == null) continue;
                product.metadata.localizedPrice = (decimal)row["price"];
                product.metadata.isoCurrencyCode = (string)row["currency"];
            }
        }

        /// <summary>TEST ONLY: the next InitiatePurchase (and only that one) completes with this receipt.</summary>
        public static void CompleteNextPurchaseForTest(string receipt)
        {
            _receiptForNextPurchase = receipt ?? "";
        }

        internal static void Open(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            var store = new StandInStore(listener, definitions);
            SdkCallbacks.NextFrame(() =>
            {
                if (store.products.all.Length == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                    listener.OnInitialized(store, store);
            });
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || products.WithID(product.definition.id) != product)
            {
                SdkCallbacks.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                return;
            }
            if (_pending.Contains(product))
            {
                SdkCallbacks.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }

            string receipt = _receiptForNextPurchase;
            _receiptForNextPurchase = null;
            if (receipt == null)
            {
                Debug.Log("[StandInStore] purchase of " + product.definition.id + " declined: unpaid");
                SdkCallbacks.NextFrame(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }

            SdkCallbacks.NextFrame(() =>
            {
                product.receipt = receipt;
                product.transactionID = "standin-" + (++_transactions);
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                    _pending.Add(product);
                else
                    Finish(product);
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null && _pending.Remove(product)) Finish(product);
        }

        private static void Finish(Product product)
        {
            // A consumable is used up once the purchase closes; a subscription keeps its receipt.
            if (product.definition.type == ProductType.Consumable) product.receipt = null;
        }
    }
}
