// Stands in for Unity IAP (UnityEngine.Purchasing), the store (billing) interface. The store
// behind it answers UNPAID: see StandardPurchasingModule.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }
}
