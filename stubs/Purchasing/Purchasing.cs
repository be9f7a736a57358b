// Stand-in for Unity IAP (UnityEngine.Purchasing, billing) over a stand-in Google Play store:
// products and prices come from the game's product catalog (Resources "IAPProductCatalog"), and
// every purchase answers unpaid (OnPurchaseFailed with PaymentDeclined) unless a test sets
// StoreStandIn.AnswerPaid, which makes it answer paid with a Google Play receipt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// ConfigurationBuilder collects product ids and types, and UnityPurchasing.Initialize hands
    /// them to StoreStandIn.Connect. A frame later, Connect builds one Product per id from the
    /// catalog and gives the listener a Controller. The Controller answers each purchase a frame
    /// later and writes its outcome to Purchases. A paid purchase stays pending until
    /// ProcessPurchase returns Complete or ConfirmPendingPurchase is called, and while it is
    /// pending any other purchase fails with ExistingPurchasePending.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The modules are ignored here and a new, empty builder is returned, whereas in Unity IAP
        /// the modules supply the store the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// This has no members here, unlike Unity IAP, where GetExtension gives store-specific
    /// extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        internal ProductMetadata(string priceString, string currencyCode, decimal price)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        private readonly Product[] _all;

        internal ProductCollection(Product[] all)
        {
            _all = all;
        }

        public Product WithID(string id)
        {
            return _all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreStandIn.Connect(listener, builder.products.ToList());
        }
    }

    // Stand-in only: the store side (a Google Play store in one locale) and the test switch.
    public static class StoreStandIn
    {
        public const string CatalogPath = "IAPProductCatalog";
        public const string CurrencyCode = "USD";
        public const string CurrencySymbol = "$";

        // Tests only: when true a purchase is paid and reaches ProcessPurchase with a receipt;
        // when false (always at start and after Engine.Reset) it fails with PaymentDeclined.
        public static bool AnswerPaid { get; set; }

        // Every purchase the store was asked for, and how it ended, in order.
        public static readonly List<string> Purchases = new List<string>();

        private static int _orders;

        static StoreStandIn()
        {
            Engine.OnReset += delegate
            {
                AnswerPaid = false;
                Purchases.Clear();
                _orders = 0;
            };
        }

        internal static void Connect(IStoreListener listener, List<ProductDefinition> definitions)
        {
            Engine.NextFrame(delegate
            {
                Dictionary<string, JObject> catalog = LoadCatalog();
                List<Product> products = new List<Product>();
                foreach (ProductDefinition definition in definitions)
                {
                    JObject entry;
                    if (catalog.TryGetValue(definition.id, out entry))
                    {
                        decimal price = entry["googlePrice"]?["num"]?.Value<decimal>() ?? 0m;
                        string priceString = CurrencySymbol + price.ToString("0.00", CultureInfo.InvariantCulture);
                        products.Add(new Product(definition, new ProductMetadata(priceString, CurrencyCode, price), true));
                    }
                    else
                    {
                        Debug.Log("[Billing] unknown product " + definition.id);
                        products.Add(new Product(definition, new ProductMetadata("", "", 0m), false));
                    }
                }
                if (!products.Any(p => p.availableToPurchase))
                {
                    Debug.Log("[Billing] initialization failed: no products available");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Debug.Log("[Billing] initialized: " + string.Join(", ", products.Where(p => p.availableToPurchase).Select(p => p.definition.id + " " + p.metadata.localizedPriceString)));
                listener.OnInitialized(new Controller(listener, new ProductCollection(products.ToArray())), new Extensions());
            });
        }

        private static Dictionary<string, JObject> LoadCatalog()
        {
            Dictionary<string, JObject> catalog = new Dictionary<string, JObject>();
            TextAsset asset = Resources.Load<TextAsset>(CatalogPath);
            if (asset == null)
            {
                Debug.LogError("[Billing] no product catalog at Resources/" + CatalogPath);
                return catalog;
            }
            JArray products = JObject.Parse(asset.text)["products"] as JArray;
            if (products != null)
            {
                foreach (JObject product in products.OfType<JObject>())
                {
                    catalog[(string)product["id"]] = product;
                }
            }
            return catalog;
        }

        // The receipt as Unity IAP gives it for Google Play: the purchase data as signed JSON and its
        // signature inside Payload. The stand-in store signs with Base64(SHA-256(json)).
        private static string GooglePlayReceipt(Product product, out string transactionId)
        {
            _orders++;
            transactionId = "standin-purchase-token-" + _orders.ToString("0000");
            JObject purchase = new JObject
            {
                ["orderId"] = "GPA.0000-0000-0000-" + _orders.ToString("00000"),
                ["productId"] = product.definition.id,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["purchaseState"] = 0,
                ["purchaseToken"] = transactionId
            };
            string json = purchase.ToString(Newtonsoft.Json.Formatting.None);
            string signature;
            using (SHA256 sha = SHA256.Create())
            {
                signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(json)));
            }
            JObject payload = new JObject { ["json"] = json, ["signature"] = signature };
            JObject receipt = new JObject
            {
                ["Store"] = "GooglePlay",
                ["TransactionID"] = transactionId,
                ["Payload"] = payload.ToString(Newtonsoft.Json.Formatting.None)
            };
            return receipt.ToString(Newtonsoft.Json.Formatting.None);
        }

        private class Extensions : IExtensionProvider
        {
        }

        private class Controller : IStoreController
        {
            private readonly IStoreListener _listener;
            private readonly List<Product> _pending = new List<Product>();

            public ProductCollection products { get; private set; }

            internal Controller(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase || products.WithID(product.definition.id) != product)
                {
                    Fail(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (_pending.Count > 0)
                {
                    Fail(product, PurchaseFailureReason.ExistingPurchasePending);
                    return;
                }
                if (product.definition.type == ProductType.NonConsumable && product.hasReceipt)
                {
                    Fail(product, PurchaseFailureReason.DuplicateTransaction);
                    return;
                }
                bool paid = AnswerPaid;
                Debug.Log("[Billing] purchase of " + product.definition.id + " for " + product.metadata.localizedPriceString + " requested");
                Engine.NextFrame(delegate
                {
                    if (!paid)
                    {
                        Fail(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    string transactionId;
                    product.receipt = GooglePlayReceipt(product, out transactionId);
                    _pending.Add(product);
                    Purchases.Add(product.definition.id + ": paid");
                    Debug.Log("[Billing] " + product.definition.id + " paid, transaction " + transactionId);
                    if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    {
                        ConfirmPendingPurchase(product);
                    }
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product == null || !_pending.Remove(product))
                {
                    return;
                }
                Purchases.Add(product.definition.id + ": completed");
                Debug.Log("[Billing] " + product.definition.id + " purchase completed");
                if (product.definition.type == ProductType.Consumable)
                {
                    product.receipt = null;
                }
            }

            private void Fail(Product product, PurchaseFailureReason reason)
            {
                string id = product != null ? product.definition.id : "(none)";
                Purchases.Add(id + ": " + reason);
                Debug.Log("[Billing] purchase of " + id + " failed: " + reason);
                _listener.OnPurchaseFailed(product, reason);
            }
        }
    }
}
