// Stands in for Unity IAP (UnityEngine.Purchasing), the store (billing) interface. The store
// behind it answers UNPAID: see StandardPurchasingModule.
namespace UnityEngine.Purchasing
{
    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        /// Owned purchases are delivered again through IStoreListener.ProcessPurchase, then the
        /// callback gets true.
        void RestoreTransactions(System.Action<bool> callback);
    }
}
