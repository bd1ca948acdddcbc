// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid; prices come from the store catalogue (RALMENEX_STORE), purchases are declined unless a test marked the product paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// Completes at once: OnInitialized with the products the catalogue sells, or
        /// OnInitializeFailed when it sells none of them.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Dictionary<string, KeyValuePair<string, string>> catalogue = StoreCatalogue.Load(StoreStandIn.CataloguePath);
            ProductCollection products = new ProductCollection();
            foreach (KeyValuePair<ProductDefinition, IDs> entry in builder.products)
            {
                KeyValuePair<string, string> price;
                bool sold = StoreCatalogue.TryGetPrice(catalogue, entry.Key.id, out price);
                foreach (KeyValuePair<string, string> storeId in entry.Value)
                {
                    if (!sold && storeId.Key != null)
                    {
                        sold = StoreCatalogue.TryGetPrice(catalogue, storeId.Key, out price);
                    }
                }
                if (sold)
                {
                    products.Add(new Product(entry.Key, new ProductMetadata(decimal.Parse(price.Key, CultureInfo.InvariantCulture), price.Value)));
                }
            }
            if (!products.all.Any())
            {
                Console.WriteLine("Unity IAP: initialization failed, no products available");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Console.WriteLine("Unity IAP: initialized");
            Store store = new Store(listener, products);
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly ProductCollection collection;

            public Store(IStoreListener listener, ProductCollection collection)
            {
                this.listener = listener;
                this.collection = collection;
            }

            public ProductCollection products
            {
                get { return collection; }
            }

            public void InitiatePurchase(string productId)
            {
                Product product = collection.WithID(productId);
                if (product == null)
                {
                    Console.WriteLine("Unity IAP: unknown product " + productId);
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata(0, "USD")), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                // No purchase dialog is shown; the outcome depends only on whether a test called
                // SetPaid for this id.
                if (!StoreStandIn.IsPaid(productId))
                {
                    Console.WriteLine("Unity IAP: purchase of " + productId + " declined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Deliver(product, "purchased");
            }

            /// <summary>
            /// Redelivers every paid non-consumable through ProcessPurchase, then reports true.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Console.WriteLine("Unity IAP: restoring purchases");
                foreach (Product product in collection.all)
                {
                    if (product.definition.type == ProductType.NonConsumable && StoreStandIn.IsPaid(product.definition.id))
                    {
                        Deliver(product, "restored");
                    }
                }
                if (callback != null)
                {
                    callback(true);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            void Deliver(Product product, string how)
            {
                product.receipt = StoreStandIn.IssueReceipt(product.definition.id);
                Console.WriteLine("Unity IAP: " + how + " " + product.definition.id);
                // The result is only logged: a Pending purchase is not kept for later redelivery
                // or confirmation, as Unity IAP would keep it.
                PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                Console.WriteLine("Unity IAP: " + product.definition.id + " processed: " + result);
            }
        }
    }

    public static class StoreStandIn
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly HashSet<string> issued = new HashSet<string>();
        static int transactions;

        // Test-only: overrides the store catalogue file (RALMENEX_STORE); null uses the setting.
        public static string CataloguePath;

        // Test-only: the account pays for this product (generic product id); its purchases and restores then succeed.
        public static void SetPaid(string productId)
        {
            paid.Add(productId);
        }

        internal static bool IsPaid(string productId)
        {
            return paid.Contains(productId);
        }

        /// <summary>
        /// A JSON receipt {"store","productID","purchaseDate","transactionID"} that the validator knows.
        /// </summary>
        internal static string IssueReceipt(string productId)
        {
            transactions++;
            string receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "store", "StandInStore" },
                { "productID", productId },
                { "purchaseDate", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) },
                { "transactionID", "standin-" + transactions }
            });
            issued.Add(receipt);
            return receipt;
        }

        internal static bool WasIssued(string receipt)
        {
            return receipt != null && issued.Contains(receipt);
        }
    }
}
