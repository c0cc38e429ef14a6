// Stands in for Plugin.InAppBilling's InAppBillingPurchaseException (a refused store purchase).
using System;

namespace Plugin.InAppBilling
{
    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base("Purchase refused: " + error)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}
