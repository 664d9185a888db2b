// Stand-in for Unity IAP's ProductMetadata (UnityEngine.Purchasing): the store's price and currency.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }

        public ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }
    }
}
