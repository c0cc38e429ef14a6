// Stands in for Plugin.InAppBilling's PurchaseError (why the store refused a purchase).
namespace Plugin.InAppBilling
{
    public enum PurchaseError
    {
        AppStoreUnavailable,
        BillingUnavailable,
        PaymentInvalid,
        PaymentNotAllowed
    }
}
