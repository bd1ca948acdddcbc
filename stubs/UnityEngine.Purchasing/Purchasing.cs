// Stand-in for Unity IAP (UnityEngine.Purchasing): configuration, listener and product types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        /// <summary>
        /// Unity IAP also has a Subscription type, which this enum lacks.
        /// </summary>
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        /// <summary>
        /// Only this reason exists here; Unity IAP also defines PurchasingUnavailable and
        /// AppNotKnown.
        /// </summary>
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        /// <summary>
        /// Only two reasons exist here, so their numeric values differ from those in Unity IAP's
        /// longer list, which starts with PurchasingUnavailable.
        /// </summary>
        PaymentDeclined,
        ProductUnavailable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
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

        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            // Returns a new module on each call, where Unity IAP returns one shared instance.
            return new StandardPurchasingModule();
        }
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class WinRT
    {
        public const string Name = "WinRT";
    }

    /// <summary>
    /// Store-specific ids of one product: (store-specific id, store name) pairs.
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids.Add(new KeyValuePair<string, string>(id, store));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<KeyValuePair<ProductDefinition, IDs>> products = new List<KeyValuePair<ProductDefinition, IDs>>();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored; in Unity IAP they supply the stores that initialization
            // talks to.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new KeyValuePair<ProductDefinition, IDs>(new ProductDefinition(id, type), storeIDs ?? new IDs()));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }

        public decimal localizedPrice { get; private set; }

        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// Set by a purchase or restore; null before.
        /// </summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal void Add(Product product)
        {
            byId[product.definition.id] = product;
        }

        internal IEnumerable<Product> all
        {
            get { return byId.Values; }
        }

        /// <summary>
        /// Null for an id the store does not sell.
        /// </summary>
        public Product WithID(string id)
        {
            Product product;
            return id != null && byId.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
