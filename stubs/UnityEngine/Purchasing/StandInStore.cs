// Stands in for the app store behind Unity IAP (App Store / Google Play billing). It ANSWERS UNPAID:
// products are listed, a purchase fails with PaymentDeclined, a restore finds no purchase. Only a
// product id that a test set paid (StandardPurchasingModule.TestSetPaid) is sold; its purchase
// completes through IStoreListener.ProcessPurchase. Every answer comes on the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Purchasing
{
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        private readonly IStoreListener m_listener;
        private readonly List<ProductDefinition> m_definitions;
        private ProductCollection m_products;

        public ProductCollection products { get { return m_products; } }

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            m_listener = listener;
            m_definitions = definitions.ToList();
        }

        internal void Initialize()
        {
            List<Product> list = new List<Product>();
            lock (StandardPurchasingModule.s_prices)
            {
                foreach (ProductDefinition definition in m_definitions)
                {
                    decimal price;
                    StandardPurchasingModule.s_prices.TryGetValue(definition.id, out price);
                    Product product = new Product(definition, new ProductMetadata(
                        "¥" + price.ToString("#,0.##", CultureInfo.InvariantCulture),
                        definition.id, "", "JPY", price));
                    product.availableToPurchase = true;
                    if (StandardPurchasingModule.s_owned.Contains(definition.id))
                    {
                        SetReceipt(product);
                    }
                    list.Add(product);
                }
            }
            m_products = new ProductCollection(list.ToArray());
            if (list.Count == 0)
            {
                m_listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            m_listener.OnInitialized(this, this);
            // Purchases the app had not confirmed yet are delivered again.
            foreach (Product product in list.Where(p => IsPending(p.definition.id)).ToList())
            {
                Deliver(product);
            }
        }

        public void InitiatePurchase(Product product, string payload)
        {
            PlayerLoop.Post(() => Purchase(product));
        }

        public void InitiatePurchase(string productId, string payload)
        {
            PlayerLoop.Post(() => Purchase(m_products.WithID(productId) ?? UnknownProduct(productId)));
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, "");
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(productId, "");
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product == null)
            {
                return;
            }
            lock (StandardPurchasingModule.s_prices)
            {
                StandardPurchasingModule.s_pending.Remove(product.definition.id);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ? (T)(object)this : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            PlayerLoop.Post(() =>
            {
                foreach (Product product in m_products.all)
                {
                    bool owned;
                    lock (StandardPurchasingModule.s_prices)
                    {
                        owned = StandardPurchasingModule.s_owned.Contains(product.definition.id);
                    }
                    // Every owned id is delivered again, consumables included, since Purchase adds
                    // any paid id to s_owned; a real store's restore gives back only
                    // non-consumable and subscription purchases.
                    if (owned)
                    {
                        Deliver(product);
                    }
                }
                if (callback != null)
                {
                    callback(true);
                }
            });
        }

        private void Purchase(Product product)
        {
            if (product == null || !product.availableToPurchase)
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            bool paid;
            lock (StandardPurchasingModule.s_prices)
            {
                paid = StandardPurchasingModule.s_paid.Contains(product.definition.id);
                if (paid)
                {
                    StandardPurchasingModule.s_owned.Add(product.definition.id);
                }
            }
            if (!paid)
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            SetReceipt(product);
            Deliver(product);
        }

        private void Deliver(Product product)
        {
            lock (StandardPurchasingModule.s_prices)
            {
                StandardPurchasingModule.s_pending.Add(product.definition.id);
            }
            if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                ConfirmPendingPurchase(product);
            }
        }

        private static bool IsPending(string productId)
        {
            lock (StandardPurchasingModule.s_prices)
            {
                return StandardPurchasingModule.s_pending.Contains(productId);
            }
        }

        private static void SetReceipt(Product product)
        {
            if (product.transactionID == null)
            {
                product.transactionID = Guid.NewGuid().ToString("N");
            }
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
        }

        private static Product UnknownProduct(string productId)
        {
            return new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata("", "", "", "", 0m));
        }
    }
}
