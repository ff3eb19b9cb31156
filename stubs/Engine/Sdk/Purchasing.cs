// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security): the store initializes with the products it is given and answers every purchase as failed (PaymentDeclined); nothing is ever paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }
    public class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) m_Ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_Ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        /// <summary>
        /// Returns a new module on each call; Unity IAP's Instance() returns one shared module.
        /// </summary>
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored, and every builder starts with no products.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        /// <summary>
        /// The store IDs are ignored and only the product id is kept. Unity IAP uses them as the
        /// product's name in each store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (!definitions.Any(d => d.id == id)) definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    // No store to ask: the title is the id, the price the last number in the id, in yen.
    public class ProductMetadata
    {
        public string localizedTitle { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode => "JPY";
        internal ProductMetadata(string id)
        {
            localizedTitle = id;
            var m = Regex.Match(id, @"\d+(?=\D*$)");
            localizedPrice = m.Success ? decimal.Parse(m.Value) : 0m;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here; in Unity IAP it is whatever the store reports for the product.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }   // as in Unity IAP, only the store sets these; this store never pays, so they stay null
        public string receipt { get; internal set; }
        public bool hasReceipt => receipt != null;
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(definition.id); }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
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
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { }

    public static class UnityPurchasing
    {
        // Like the real store, the listener hears back on a later frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.definitions.Select(d => new Product(d)).ToArray();
            Simulation.Post(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new Store(listener, products), new Store(listener, products));
            });
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_Listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, Product[] all) { m_Listener = listener; products = new ProductCollection(all); }
            public void InitiatePurchase(Product product)
            {
                var reason = product != null && products.all.Contains(product) ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.ProductUnavailable;
                Simulation.Post(() => m_Listener.OnPurchaseFailed(product, reason));
            }
            public void ConfirmPendingPurchase(Product product) { } // nothing is ever pending
        }
    }
}
