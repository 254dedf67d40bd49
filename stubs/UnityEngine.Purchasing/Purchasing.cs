// Stand-in for Unity IAP (UnityEngine.Purchasing): the products are set up as configured, and every purchase fails (OnPurchaseFailed) as no store is here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseProcessingResult
    {
        Complete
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

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    // The ctors are public so that test code can hand the game a purchased product itself (the only way here to answer paid).
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        internal readonly string Id;

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string receipt { get; private set; }

        public Product(string id, ProductMetadata metadata, bool availableToPurchase, string receipt)
        {
            Id = id;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
            this.receipt = receipt;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products) { _products = products; }

        public Product WithID(string id)
        {
            foreach (Product p in _products)
                if (p.Id == id) return p;
            return null;
        }
    }

    // Store-specific product ids: id -> store name.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

        public void Add(string id, string store) { _ids[id ?? string.Empty] = store; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _ids.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance()
        {
            return _instance ?? (_instance = new StandardPurchasingModule());
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<KeyValuePair<string, ProductType>> Products = new List<KeyValuePair<string, ProductType>>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.RemoveAll(p => p.Key == id);
            Products.Add(new KeyValuePair<string, ProductType>(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Sets up the configured products (no store here: no price, no receipt) and reports to the listener.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is called before Initialize returns, unlike Unity IAP, where
            // initialization is asynchronous and the listener is called later.
            if (listener == null || builder == null) return;
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new List<Product>();
            foreach (KeyValuePair<string, ProductType> p in builder.Products)
                products.Add(new Product(p.Key, new ProductMetadata(string.Empty), true, null));
            listener.OnInitialized(new UnpaidStoreController(listener, new ProductCollection(products)), new LocalExtensions());
        }
    }

    // With no store, every purchase fails.
    internal class UnpaidStoreController : IStoreController
    {
        private readonly IStoreListener _listener;

        public ProductCollection products { get; private set; }

        internal UnpaidStoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
        }
    }

    internal class LocalExtensions : IExtensionProvider, IAppleExtensions
    {
        public T GetExtension<T>()
        {
            return this is T ? (T)(object)this : default(T);
        }

        // Nothing was ever bought here, so there is nothing to restore.
        public void RestoreTransactions(Action<bool> callback)
        {
            if (callback != null) callback(true);
        }
    }
}
