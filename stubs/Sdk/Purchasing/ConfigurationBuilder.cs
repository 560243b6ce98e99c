// Stand-in for UnityEngine.Purchasing's ConfigurationBuilder, IDs, StandardPurchasingModule and UnityPurchasing.Initialize: collects the products and opens the stand-in store.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>Store-specific ids: { id, storeName } entries.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) _byStore[store] = id;
        }

        internal string ForStore(string store) => _byStore.TryGetValue(store, out var id) ? id : null;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _byStore.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() => _instance ?? (_instance = new StandardPurchasingModule());
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        /// <summary>
        /// The modules passed in are ignored here, while Unity's builder takes its store
        /// configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.RemoveAll(p => p.id == id);
            // Only an id listed under this stub's own store name is used, so entries for
            // GooglePlay or AppleAppStore fall back to the plain id, unlike Unity, which picks the
            // entry of the store in use.
            Products.Add(new ProductDefinition(id, storeIDs?.ForStore(StandInStore.Name) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Opens the stand-in store; the listener hears OnInitialized (or OnInitializeFailed with no products) on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore.Open(listener, builder.Products);
        }
    }
}
