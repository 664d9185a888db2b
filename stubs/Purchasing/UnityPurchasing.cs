// Stand-in for Unity IAP's UnityPurchasing (UnityEngine.Purchasing): Initialize hands the listener a
// store controller over the configured products, each listed at a placeholder price (0.99 USD) as
// there is no store to ask. The store never grants anything by itself: a purchase is answered
// unpaid (OnPurchaseFailed, PaymentDeclined) unless a test has set hostPayment and it returns true;
// then ProcessPurchase gets the product with a plain receipt that carries no signature, which the
// receipt check (CrossPlatformValidator) refuses. Apple restore completes with nothing to restore.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Host hook for tests only: whether the payment for a product goes through (null = unpaid).
        public static Func<Product, bool> hostPayment;

        class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly string store;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ProductCollection products, string store)
            {
                this.listener = listener;
                this.products = products;
                this.store = store;
            }

            public void InitiatePurchase(Product product)
            {
                if (hostPayment == null || !hostPayment(product))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"" + store + "\",\"TransactionID\":\"" + product.transactionID
                    + "\",\"ProductID\":\"" + product.definition.storeSpecificId + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>()
            {
                return this is T ? (T)(object)this : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            string store = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer
                ? AppleAppStore.Name : GooglePlay.Name;
            Product[] products = new Product[builder.products.Count];
            for (int i = 0; i < products.Length; i++)
            {
                ProductDefinition configured = builder.products[i];
                ProductDefinition definition = new ProductDefinition(configured.id, builder.StoreSpecificId(configured.id, store), configured.type);
                products[i] = new Product(definition, new ProductMetadata(0.99m, "USD"));
                products[i].availableToPurchase = true;
            }
            StoreController controller = new StoreController(listener, new ProductCollection(products), store);
            listener.OnInitialized(controller, controller);
        }
    }
}
