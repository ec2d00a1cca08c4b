// Stand-in for the store behind Unity IAP, a stand-in written from the callers in src/ and Unity's
// public IAP docs: it answers every purchase unpaid and restores nothing. StoreStandIn holds the
// test-only entry points that make it deliver or fail a purchase.
using System;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Test-only entry points: only tests may call them. They act on the store of the last
    /// UnityPurchasing.Initialize and call its listener at once.
    /// </summary>
    public static class StoreStandIn
    {
        internal static StandInStore store;

        /// <summary>
        /// Test only: calls the listener's ProcessPurchase with the product carrying this receipt.
        /// </summary>
        public static PurchaseProcessingResult DeliverPurchase(string productId, string receipt)
        {
            Log("DeliverPurchase " + productId);
            Product product = store.products.WithID(productId);
            product.receipt = receipt;
            return store.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        /// <summary>
        /// Test only: calls the listener's OnPurchaseFailed with the product carrying this receipt.
        /// </summary>
        public static void FailPurchase(string productId, PurchaseFailureReason reason, string receipt)
        {
            Log("FailPurchase " + productId + " " + reason);
            Product product = store.products.WithID(productId);
            product.receipt = receipt;
            store.listener.OnPurchaseFailed(product, reason);
        }

        internal static void Log(string line)
        {
            Debug.Log("Purchasing: " + line);
        }
    }

    /// <summary>
    /// The connected store: its controller, its extension provider and its Apple extensions.
    /// </summary>
    class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>
        /// Answers unpaid on the next frame.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            StoreStandIn.Log("InitiatePurchase " + product.definition.id);
            Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default;
        }

        /// <summary>
        /// Reports done on the next frame with nothing restored.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            StoreStandIn.Log("RestoreTransactions");
            Host.Later(() => callback(true));
        }
    }
}
