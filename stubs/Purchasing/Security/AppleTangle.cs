// Stand-in for Unity IAP's generated AppleTangle (UnityEngine.Purchasing.Security): holds no key.
namespace UnityEngine.Purchasing.Security
{
    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
