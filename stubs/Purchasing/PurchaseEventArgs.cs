// Stand-in for Unity IAP's PurchaseEventArgs (UnityEngine.Purchasing): the product a purchase was made for.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
