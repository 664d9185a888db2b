// Stand-in for Unity IAP's IPurchaseReceipt (UnityEngine.Purchasing.Security): a verified receipt's details.
using System;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }
}
