// Stand-in for UnityEngine.Purchasing's Product, ProductDefinition, ProductMetadata and ProductCollection: the catalogue the stand-in store builds from ConfigurationBuilder.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    /// <summary>What the store says about a product: its price and currency from the stand-in store's catalogue
    /// (products.json beside it); no texts. A product the catalogue lacks has none.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString => localizedPrice.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + isoCurrencyCode;
        public string localizedTitle { get; } = "";
        public string localizedDescription { get; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; } = true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _byId;

        public Product[] all { get; }

        internal ProductCollection(IEnumerable<Product> products)
        {
            all = products.ToArray();
            _byId = new Dictionary<string, Product>();
            foreach (var p in all) _byId[p.definition.id] = p;
        }

        /// <summary>The product with that id, or null when the catalogue has none.</summary>
        public Product WithID(string id) => id != null && _byId.TryGetValue(id, out var p) ? p : null;
    }
}
