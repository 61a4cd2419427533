// Stands in for Unity IAP (UnityEngine.Purchasing), the store (billing) interface. The store
// behind it answers UNPAID: see StandardPurchasingModule.
// Complete: the app has handed the purchase out; Pending: it will call
// IStoreController.ConfirmPendingPurchase later, and until then the purchase is delivered again at
// each initialization.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }
}
