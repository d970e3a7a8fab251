// Stand-in for the app store (Unity IAP, UnityEngine.Purchasing): every product is available and
// every purchase is declined unpaid, unless a test sets UnityPurchasing.ApprovePurchases.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable, NonConsumable, Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete, Pending,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable, NoProductsAvailable, AppNotKnown,
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// Both module arguments are ignored, unlike Unity IAP, which builds the configuration for
        /// them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product WithID(string id) => list.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        // Tests only: when true a purchase is paid (ProcessPurchase) instead of declined.
        public static bool ApprovePurchases;

        internal static void ResetStandIn()
        {
            ApprovePurchases = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (ProductDefinition d in builder.products)
            {
                store.products.list.Add(new Product(d));
            }
            // The listener hears OnInitialized at once, inside this call, whereas Unity IAP
            // answers later, after the store replies; no initialization failure is ever reported.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            Action<Product> deferredListener;

            public Store(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (ApprovePurchases)
                {
                    Console.WriteLine("[store] " + product.definition.id + ": paid");
                    product.receipt = "{\"Store\":\"stand-in\",\"Product\":\"" + product.definition.id + "\"}";
                    // The returned result is ignored, so Pending holds nothing open, unlike Unity
                    // IAP, which keeps a pending purchase until it is confirmed.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Console.WriteLine("[store] " + product.definition.id + ": payment declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);

            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
                deferredListener = callback;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Restore reports failure at once, unlike Unity IAP, which restores the store's
                // transactions first.
                callback(false);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
    }
}
