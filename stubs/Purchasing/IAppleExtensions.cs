// Stand-in for Unity IAP's IAppleExtensions (UnityEngine.Purchasing): the App Store's restore call.
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
