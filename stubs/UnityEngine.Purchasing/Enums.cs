// Stand-in for Unity IAP (UnityEngine.Purchasing): the enums the store scripts name.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    // Only printed by the scripts; the stand-in's initialisation never fails.
    public enum InitializationFailureReason
    {
    }
}
