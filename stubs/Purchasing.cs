// Stand-in for Unity IAP (UnityEngine.Purchasing) and the app store behind it: a billing stand-in
// that answers unpaid, and pays only after a test's own call to PayForTest.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public string receipt;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        internal static ProductMetadata paidPrice;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore { listener = listener, products = builder.products };
            // The listener hears of success at once, within this call, and never of failure; Unity
            // IAP reports initialization later, after the store answers.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// For a test only: from now on a purchase is paid at this price.
        /// </summary>
        public static void PayForTest(decimal localizedPrice, string isoCurrencyCode)
        {
            paidPrice = new ProductMetadata { localizedPrice = localizedPrice, isoCurrencyCode = isoCurrencyCode };
        }
    }

    class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal IStoreListener listener;

        public ProductCollection products { get; internal set; }

        public void InitiatePurchase(Product product)
        {
            if (UnityPurchasing.paidPrice == null)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string transactionID = Guid.NewGuid().ToString();
            string json = JsonSerializer.Serialize(new { orderId = transactionID, productId = product.definition.id });
            // The signature is a base64 SHA-256 digest of json made with no key, not a store's
            // signature.
            string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
            string payload = JsonSerializer.Serialize(new { json, signature });
            product.receipt = JsonSerializer.Serialize(new { Store = "StandInStore", TransactionID = transactionID, Payload = payload });
            // The product's price is replaced by the test's price, where Unity IAP fills metadata
            // from the store's catalog.
            product.metadata = UnityPurchasing.paidPrice;
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        /// <summary>
        /// Restores nothing and reports failure, where Apple's store restores past purchases
        /// through ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback(false);
    }
}
