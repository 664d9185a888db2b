// Stand-in for Unity IAP's CrossPlatformValidator (UnityEngine.Purchasing.Security): there is no store
// key here (the tangles hold none), so no receipt can be verified: Validate always refuses by throwing
// IAPSecurityException. The receipt check stays in force.
namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException("Receipt not verified: no store key");
        }
    }
}
