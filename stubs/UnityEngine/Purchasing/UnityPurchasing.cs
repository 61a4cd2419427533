// Stands in for Unity IAP's UnityPurchasing entry point. Initialization is answered by the store
// stand-in (StandInStore) on the frame loop; see StandardPurchasingModule for how it answers.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            PlayerLoop.Post(store.Initialize);
        }
    }
}
