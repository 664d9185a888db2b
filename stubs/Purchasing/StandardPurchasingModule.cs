// Stand-in for Unity IAP's StandardPurchasingModule (UnityEngine.Purchasing): the store module handed
// to ConfigurationBuilder.Instance; it carries no state here.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }
}
