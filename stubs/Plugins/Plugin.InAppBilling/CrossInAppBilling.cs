// Billing stand-in for Plugin.InAppBilling's CrossInAppBilling (the phone's Play Store billing).
// It answers unpaid: it connects and knows the monthly product, but no purchase succeeds and the account has
// no past purchases. Only a test's own call may set PaymentsAllowed (nothing in the app or the start path sets it);
// then a purchase is recorded as Purchased and listed by GetPurchasesAsync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public class CrossInAppBilling : IInAppBilling
    {
        static readonly List<InAppBillingProduct> _products = new List<InAppBillingProduct>
        {
            new InAppBillingProduct { ProductId = "4974033667645228060", LocalizedPrice = "$2.99", CurrencyCode = "USD" }
        };

        readonly List<InAppBillingPurchase> _purchases = new List<InAppBillingPurchase>();

        public static IInAppBilling Current { get; } = new CrossInAppBilling();

        public static bool IsSupported => true;

        public static bool PaymentsAllowed { get; set; }

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            return Task.FromResult(_products.Where(p => productIds.Contains(p.ProductId)).ToList().AsEnumerable());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            if (!_products.Any(p => p.ProductId == productId))
                throw new InAppBillingPurchaseException(PurchaseError.PaymentInvalid);
            if (!PaymentsAllowed)
                throw new InAppBillingPurchaseException(PurchaseError.PaymentNotAllowed);
            var id = "GPA." + Guid.NewGuid().ToString("N");
            var purchase = new InAppBillingPurchase { Id = id, TransactionIdentifier = id, ProductId = productId, PurchaseToken = Guid.NewGuid().ToString("N"), State = PurchaseState.Purchased };
            _purchases.Add(purchase);
            return Task.FromResult(purchase);
        }

        public Task<IEnumerable<(string, bool)>> FinalizePurchaseAsync(params string[] transactionIdentifiers)
        {
            return Task.FromResult(transactionIdentifiers.Select(t => (t, _purchases.Any(p => p.TransactionIdentifier == t))).ToList().AsEnumerable());
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            return Task.FromResult(_purchases.ToList().AsEnumerable());
        }
    }
}
