// Stand-in for Unity IAP's IGooglePlayConfiguration (UnityEngine.Purchasing): Google Play settings
// taken by ConfigurationBuilder.Configure.
namespace UnityEngine.Purchasing
{
    public interface IGooglePlayConfiguration
    {
        void SetPublicKey(string key);
    }
}
