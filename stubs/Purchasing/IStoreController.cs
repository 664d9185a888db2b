// Stand-in for Unity IAP's IStoreController (UnityEngine.Purchasing): the products and the purchase call.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
}
