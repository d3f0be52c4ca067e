// Stand-in for Unity IAP (UnityEngine.Purchasing): configuration, initialisation and the store itself.
// The store initialises at once; every purchase fails as unpaid unless a test sets StoreStandIn.NextPurchaseSucceeds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        private readonly HashSet<ProductDefinition> definitions = new HashSet<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products { get { return definitions; } }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once, where the real store answers later on the main thread.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
                products.Add(new Product(definition));

            StoreStandIn store = new StoreStandIn(listener, new ProductCollection(products.ToArray()));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store the stand-in hands to the listener: its controller, its extensions and the Apple extension.
    /// Not part of Unity IAP.
    /// </summary>
    public class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>
        /// For tests: when true, the next InitiatePurchase is paid and reaches ProcessPurchase; it is then cleared.
        /// </summary>
        public static bool NextPurchaseSucceeds;

        private readonly IStoreListener listener;
        private readonly ProductCollection productCollection;

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            productCollection = products;
        }

        public ProductCollection products { get { return productCollection; } }

        public void InitiatePurchase(Product product)
        {
            if (NextPurchaseSucceeds)
            {
                NextPurchaseSucceeds = false;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>()
        {
            if (this is T)
                return (T)(object)this;
            return default(T);
        }

        // Nothing was bought, so nothing is restored.
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
