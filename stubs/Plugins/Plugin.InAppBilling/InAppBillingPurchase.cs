// Stands in for Plugin.InAppBilling's InAppBillingPurchase (a store purchase record).
namespace Plugin.InAppBilling
{
    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string TransactionIdentifier { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }
    }
}
