// Stands in for Unity IAP's StandardPurchasingModule, the module that picks the store. Here it picks
// the store stand-in (StandInStore), which ANSWERS UNPAID: initialization lists the configured
// products with the price set for each id (SetPrice; "¥0" when none is set), every purchase fails
// with PaymentDeclined, and a restore finds no purchase. Nothing in the app sets a paid state; only
// a test's own call to TestSetPaid makes the store take payment for one product id, and a purchase
// of it then completes through IStoreListener.ProcessPurchase.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        // The store account: prices per product id, ids whose payment goes through (test only),
        // ids bought and ids bought but not yet confirmed by the app.
        internal static readonly Dictionary<string, decimal> s_prices = new Dictionary<string, decimal>();
        internal static readonly HashSet<string> s_paid = new HashSet<string>();
        internal static readonly HashSet<string> s_owned = new HashSet<string>();
        internal static readonly HashSet<string> s_pending = new HashSet<string>();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }

        /// <summary>The price the store lists for a product id (yen).</summary>
        public static void SetPrice(string productId, decimal price)
        {
            lock (s_prices)
            {
                s_prices[productId] = price;
            }
        }

        /// <summary>
        /// Test only: the store takes payment for this product id from now on, so a purchase of it
        /// completes. Nothing in the app calls this.
        /// </summary>
        public static void TestSetPaid(string productId)
        {
            lock (s_prices)
            {
                s_paid.Add(productId);
            }
        }

        /// <summary>Test only: forgets prices, paid ids and purchases (a fresh store account).</summary>
        public static void TestClear()
        {
            lock (s_prices)
            {
                s_prices.Clear();
                s_paid.Clear();
                s_owned.Clear();
                s_pending.Clear();
            }
        }
    }
}
