// Stand-in for Unity IAP's GooglePlay (UnityEngine.Purchasing): the store's name.
namespace UnityEngine.Purchasing
{
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }
}
