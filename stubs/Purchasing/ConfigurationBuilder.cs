// Stand-in for Unity IAP's ConfigurationBuilder (UnityEngine.Purchasing): collects the products the
// game declares and the Google Play configuration (public key) for UnityPurchasing.Initialize.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public string publicKey;

            public void SetPublicKey(string key)
            {
                publicKey = key;
            }
        }

        public readonly List<ProductDefinition> products = new List<ProductDefinition>();
        readonly Dictionary<string, IDs> storeIDs = new Dictionary<string, IDs>();
        readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>()
        {
            return (T)(object)googlePlay;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs ids)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, id, type));
            storeIDs[id] = ids;
            return this;
        }

        // The id the given store knows the product by (the product's own id if none was named for it).
        internal string StoreSpecificId(string id, string store)
        {
            IDs ids;
            string storeId;
            return storeIDs.TryGetValue(id, out ids) && ids.TryGet(store, out storeId) ? storeId : id;
        }
    }
}
