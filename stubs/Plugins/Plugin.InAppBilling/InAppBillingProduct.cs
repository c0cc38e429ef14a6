// Stands in for Plugin.InAppBilling's InAppBillingProduct (a store product and its price).
namespace Plugin.InAppBilling
{
    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }

        public string CurrencyCode { get; set; }
    }
}
