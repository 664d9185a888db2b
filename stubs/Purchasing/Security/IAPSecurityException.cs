// Stand-in for Unity IAP's IAPSecurityException (UnityEngine.Purchasing.Security): a receipt was refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
