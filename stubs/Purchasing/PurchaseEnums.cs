// Stand-ins for Unity IAP's small enums (UnityEngine.Purchasing): PurchaseProcessingResult,
// PurchaseFailureReason, InitializationFailureReason (only the values the game names).
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }
}
