// Stand-in for Unity IAP (UnityEngine.Purchasing): the members src/InAppPurchaser.cs uses. Billing is not here:
// the stand-in store answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined), unless a test's own call
// to StandInBilling.MarkNextPurchasePaid() made the next purchase paid (see StandInBilling.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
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
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    /// <summary>Store-specific ids of a product: (id, store names).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> mStoreIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                mStoreIds[store] = id;
        }

        internal string IdFor(string store) { return mStoreIds.TryGetValue(store, out string id) ? id : null; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return mStoreIds.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The stand-in store is Google Play, so a product's store-specific id is its Google Play id.
            mProducts.Add(new ProductDefinition(id, storeIDs?.IdFor(GooglePlay.Name) ?? id));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; }
        /// <summary>Null until the store issues a receipt for a paid purchase.</summary>
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> mProducts;

        internal ProductCollection(List<Product> products) { mProducts = products; }

        /// <summary>The product with this id (or store-specific id); null if the store has none.</summary>
        public Product WithID(string id)
        {
            return mProducts.Find(p => p.definition.id == id) ?? mProducts.Find(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Initialises the stand-in store at once with the builder's products, all available.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.mProducts.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStore(listener, builder.mProducts.ConvertAll(d => new Product(d)));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The stand-in store: controller and extension provider for one initialisation.</summary>
    internal class StandInStore : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener mListener;
        private readonly IAppleExtensions mApple = new StandInAppleExtensions();

        public ProductCollection products { get; }

        internal StandInStore(IStoreListener listener, List<Product> productList)
        {
            mListener = listener;
            products = new ProductCollection(productList);
        }

        /// <summary>Declined, nothing granted, unless a test marked this purchase paid: then a receipt is issued
        /// and the listener processes the purchase.</summary>
        public void InitiatePurchase(Product product)
        {
            if (!StandInBilling.TakePaidMark())
            {
                mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.receipt = StandInBilling.IssueReceipt(product.definition.id);
            mListener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return mApple is T extension ? extension : default;
        }
    }

    /// <summary>Nothing was ever bought from the stand-in store, so restoring reports false.</summary>
    internal class StandInAppleExtensions : IAppleExtensions
    {
        public void RestoreTransactions(Action<bool> callback) { callback(false); }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}
