// Stands in for Plugin.InAppBilling's PurchaseState (state of a store purchase).
namespace Plugin.InAppBilling
{
    public enum PurchaseState
    {
        Purchased,
        Canceled,
        Refunded,
        Purchasing,
        Failed,
        Restored,
        Deferred,
        FreeTrial
    }
}
