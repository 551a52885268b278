// Engine stand-in (UnityEngine.Analytics, UnityEngine.Purchasing, and the imported-only namespaces): analytics
// events are kept in memory and sent nowhere; the billing store answers every purchase unpaid unless a test marked
// that product paid with StoreStandIn.MarkPaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        static readonly List<KeyValuePair<string, Dictionary<string, object>>> s_Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
        /// <summary>Stand-in extra: the events recorded so far (name, parameters), oldest first.</summary>
        public static IReadOnlyList<KeyValuePair<string, Dictionary<string, object>>> RecordedEvents => s_Events;

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
            s_Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName,
                eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
        internal static void Clear() => s_Events.Clear();
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition d) { definition = d; }
        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub, unlike Unity Purchasing, where it comes from the store's
        /// product data and can be false.
        /// </summary>
        public bool availableToPurchase => true;
        internal string transactionID { get; set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; }
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public class ConfigurationBuilder
    {
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();
        /// <summary>
        /// The modules passed in are ignored here, unlike Unity Purchasing, where they decide which
        /// store the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Initialization answers on the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products.Select(d => new Product(d)).ToArray());
            EngineLoop.Post(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>Stand-in extra for tests: which purchases were asked for, and a one-shot "this product is paid".</summary>
    public static class StoreStandIn
    {
        static readonly List<string> s_Requested = new List<string>();
        static readonly List<string> s_Paid = new List<string>();
        public static IReadOnlyList<string> Requested => s_Requested;
        /// <summary>The next purchase of productId completes as paid (only a test calls this).</summary>
        public static void MarkPaid(string productId) { lock (s_Paid) s_Paid.Add(productId); }
        internal static void Request(string id) => s_Requested.Add(id);
        internal static bool TakePaid(string id) { lock (s_Paid) return s_Paid.Remove(id); }
    }

    internal sealed class StandInStore : IStoreController, IExtensionProvider
    {
        readonly IStoreListener m_Listener;
        internal StandInStore(IStoreListener listener, Product[] all) { m_Listener = listener; products = new ProductCollection(all); }
        public ProductCollection products { get; }
        public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));
        public void InitiatePurchase(Product product)
        {
            StoreStandIn.Request(product?.definition.id);
            EngineLoop.Post(() =>
            {
                if (product == null) m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (!StoreStandIn.TakePaid(product.definition.id)) m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    product.transactionID = Guid.NewGuid().ToString("N");
                    product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.storeSpecificId + "\"}";
                    // The PurchaseProcessingResult the listener returns is dropped, so Pending
                    // ends the same as Complete here; Unity Purchasing keeps a Pending transaction
                    // open until ConfirmPendingPurchase.
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            });
        }
        /// <summary>
        /// Does nothing in this stub, unlike Unity Purchasing, where it completes a purchase that
        /// ProcessPurchase left Pending.
        /// </summary>
        public void ConfirmPendingPurchase(Product product) { }
    }
}

namespace UnityEngine.Networking { internal static class NamespaceHolder { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceHolder { } }
