/*
 * Wraps Unity IAP behind a lazily created singleton that is also the store listener. Initialize
 * registers the subscription IDs set beforehand through SetSubscriptionProducts and starts
 * UnityPurchasing; OnInitialized or OnInitializeFailed then update isState. Purchases and restores
 * arrive in ProcessPurchase, which records the product as pending, reports it to the current
 * onPurchase callback and returns Pending. The store therefore keeps each transaction open until
 * ConfirmPendingPurchase is called. The callbacks are shared: each call to Initialize,
 * BuyProductID or RestorePurchases replaces them, so only the latest caller is notified.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Project.Common
{
    /// <summary>
    /// ストア(Unity IAP)の窓口。初期化・購入・復元を受け付け、
    /// 承認待ち(Pending)のまま返した購入をサーバー確認後に ConfirmPendingPurchase で確定する
    /// </summary>
    public class PurchaserManager : IStoreListener
    {
        /// <summary>
        /// ストアの状態
        /// </summary>
        public enum State
        {
            non,
            Initializeing,
            Successful,
            Failure,
        }

        /// <summary>
        /// 購入要求の受付結果
        /// </summary>
        public enum Error
        {
            non,
            // 初期化されていない
            NotInitialized,
            // 商品が無いか購入できない
            ProductUnavailable,
        }

        private static PurchaserManager m_instance = null;

        /// <summary>
        /// Created on first access and then kept. As a plain class rather than a component, it is
        /// not tied to any scene.
        /// </summary>
        public static PurchaserManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new PurchaserManager();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Moves to Initializeing when Initialize starts, and to Successful or Failure from the
        /// store callbacks.
        /// </summary>
        public State isState = State.non;

        private IStoreController m_storeController;
        private IExtensionProvider m_storeExtensionProvider;

        // 登録する定期購読の商品ID
        private List<string> m_subscriptionProducts = new List<string>();
        // 承認待ちの購入
        private List<Product> m_pendingProducts = new List<Product>();

        /// <summary>
        /// Cleared by RestoreNoPending. After that, purchase and failure notifications still update
        /// the pending list but reach no caller.
        /// </summary>
        private Action<Product> m_onPurchase;
        private Action<Product, PurchaseFailureReason> m_onFailed;

        /// <summary>
        /// 初期化で登録する定期購読の商品ID
        /// </summary>
        public void SetSubscriptionProducts(List<string> productIds)
        {
            // Copies the list, so later changes to the caller's list do not affect registration;
            // the IDs take effect on the next Initialize.
            m_subscriptionProducts = new List<string>(productIds);
        }

        /// <summary>
        /// ストアを初期化する。購入(承認待ち)の通知は onPurchase、失敗は onFailed に来る。
        /// 初期化済みなら isForce が true の時だけやり直す
        /// </summary>
        public void Initialize(Action<Product> onPurchase, Action<Product, PurchaseFailureReason> onFailed, bool isForce)
        {
            // Callbacks are replaced even when initialization is skipped below, so a later caller
            // takes over notifications from an already running store.
            m_onPurchase = onPurchase;
            m_onFailed = onFailed;

            // A second call while still initializing is not skipped; only a completed success is.
            if (isState == State.Successful && !isForce)
            {
                return;
            }
            isState = State.Initializeing;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string productId in m_subscriptionProducts)
            {
                builder.AddProduct(productId, ProductType.Subscription);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// 商品の取得。未初期化か無い商品ならnull
        /// </summary>
        public Product GetProduct(string productId)
        {
            if (m_storeController == null)
            {
                return null;
            }
            // WithID returns null for an ID that was not registered.
            return m_storeController.products.WithID(productId);
        }

        /// <summary>
        /// 購入を始める。結果は onPurchase / onFailed に来る。受け付けられなければ non 以外を返す
        /// </summary>
        public Error BuyProductID(string productId, Action<Product> onPurchase, Action<Product, PurchaseFailureReason> onFailed)
        {
            if (m_storeController == null)
            {
                return Error.NotInitialized;
            }
            Product product = m_storeController.products.WithID(productId);
            // A missing or unbuyable product returns before the callbacks are replaced, so the
            // previous caller keeps receiving notifications.
            if (product == null || !product.availableToPurchase)
            {
                return Error.ProductUnavailable;
            }
            m_onPurchase = onPurchase;
            m_onFailed = onFailed;
            m_storeController.InitiatePurchase(product);
            return Error.non;
        }

        /// <summary>
        /// 承認待ちの購入を確定する
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
            // The product is removed from the local list first, then the store is told to finish
            // the transaction.
            m_pendingProducts.Remove(product);
            m_storeController.ConfirmPendingPurchase(product);
        }

        /// <summary>
        /// 承認待ちの購入。無ければnull
        /// </summary>
        public Product[] GetPendingProducts()
        {
            // Returns null rather than an empty array, so callers must check for null.
            if (m_pendingProducts.Count == 0)
            {
                return null;
            }
            return m_pendingProducts.ToArray();
        }

        /// <summary>
        /// 購入の復元を始める。復元された購入は onPurchase、失敗は onFailed に来る
        /// </summary>
        public void RestorePurchases(Action<Product> onPurchase, Action<Product, PurchaseFailureReason> onFailed)
        {
            m_onPurchase = onPurchase;
            m_onFailed = onFailed;
            if (m_storeExtensionProvider == null)
            {
                // Before initialization has succeeded, the failure is reported at once through the
                // given callback.
                onFailed(null, PurchaseFailureReason.PurchasingUnavailable);
                return;
            }
            // Restore goes through the Apple extension. Restored purchases come back through
            // ProcessPurchase, and only a false result is reported here.
            m_storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                Debug.Log("RestorePurchases:" + result);
                if (!result)
                {
                    m_onFailed(null, PurchaseFailureReason.Unknown);
                }
            });
        }

        /// <summary>
        /// 復元で何も見つからなかった時の後始末。以後の復元通知は受け取らない
        /// </summary>
        public void RestoreNoPending()
        {
            m_onPurchase = null;
            m_onFailed = null;
        }

        //////////////////////////////////////////
        //  IStoreListener
        //////////////////////////////////////////

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("PurchaserManager OnInitialized");
            m_storeController = controller;
            m_storeExtensionProvider = extensions;
            isState = State.Successful;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("PurchaserManager OnInitializeFailed:" + error);
            isState = State.Failure;
        }

        /// <summary>
        /// 購入(または復元)の通知。サーバーで確認するまで承認待ちにしておく
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("PurchaserManager ProcessPurchase:" + args.purchasedProduct.definition.id);
            // Contains keeps a product that is delivered again from being listed twice.
            if (!m_pendingProducts.Contains(args.purchasedProduct))
            {
                m_pendingProducts.Add(args.purchasedProduct);
            }
            if (m_onPurchase != null)
            {
                m_onPurchase(args.purchasedProduct);
            }
            // Pending leaves the transaction unfinished, so the store may deliver it again until
            // ConfirmPendingPurchase is called.
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("PurchaserManager OnPurchaseFailed:" + failureReason);
            if (m_onFailed != null)
            {
                m_onFailed(product, failureReason);
            }
        }
    }
}
