/*
 * Handles in-app subscription purchases through the Plugin.InAppBilling store connection and
 * reports them to the backend. A static list holds two subscription definitions, and
 * MonthlySubscription picks one of them by device platform. ProcessPurchaseAsync connects to the
 * store, buys the product, acknowledges it on Android, disconnects, then sends the order to the
 * server through PostPaymentAsync and marks the locally stored user as unlimited.
 * RestoreIPhonePurchaseAsync reads the store's existing subscriptions, confirms them with the
 * server through GetUserSubscriptionAsync and sets the same local user field. Every store session
 * is opened with ConnectAsync and closed with DisconnectAsync in a finally block. Failures come
 * back as a TaskResult ErrorMessage, except the price lookup, which throws.
 */
using Newtonsoft.Json;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Data;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Services
{
    public class PaymentsService : BaseService
    {
        //Subscription Types/Pricing
        private static List<MobileSubscriptionType> SubscriptionTypes { get; set; }

        /// <summary>
        /// Runs once before first use of the class, so SubscriptionTypes is filled before
        /// MonthlySubscription or any purchase method reads it.
        /// </summary>
        static PaymentsService()
        {
            SubscriptionTypes = new List<MobileSubscriptionType>{
                new MobileSubscriptionType
                {
                    // Both entries share name, price and 30-day length and differ only in Id and
                    // ProductId, which is the value the store and the MonthlySubscription lookup
                    // match on.
                    Id=new Guid("a971957e-18e9-43e1-9c4a-bafeb200d0c9"),
                    ProductId= "TBMU_SUB_1M_FREE",
                    Name="ElroTra Mobile Unlimited",
                    BillingCycle= BillingCycleTypes.Monthly,
                    Price=2.99,
                    SubscriptionLengthDays= 30
                },
                 new MobileSubscriptionType
                {
                    Id=new Guid("D3133CAE-B52C-45F7-BD3D-980D0F5468DC"),
                    ProductId= "4974033667645228060",
                    Name="ElroTra Mobile Unlimited",
                    BillingCycle= BillingCycleTypes.Monthly,
                    Price=2.99,
                    SubscriptionLengthDays= 30
                }
            };
        }

        /// <summary>
        /// Always returns an entry from the static list. First would throw if no entry matched, but
        /// both ProductIds it searches for are in the list built by the static constructor.
        /// </summary>
        public static MobileSubscriptionType MonthlySubscription
        {
            get
            {
                // iOS devices get the first entry and every other platform gets the second, so the
                // purchase and restore paths use a per-platform store product id.
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                {
                    return SubscriptionTypes.First(s => s.ProductId == "TBMU_SUB_1M_FREE");
                }
                else
                {
                    return SubscriptionTypes.First(s => s.ProductId == "4974033667645228060");
                }
            }
        }

        /// <summary>
        /// Packs the store result and device details into a MobileSubscriptionProxy and posts it to
        /// the payments endpoint. ProcessPurchaseAsync treats a null return as the payment not
        /// being saved.
        /// </summary>
        public static async Task<MobileSubscriptionProxy> PostPaymentAsync(Guid userId, MobileSubscriptionType product, string orderId, string purchaseToken, string channelYouTubeId)
        {
            // DeviceModel joins idiom, model, device type and manufacturer with "|" separators,
            // and the product's double Price is converted to decimal for the proxy.
            var subscriptionProxy = new MobileSubscriptionProxy()
            {
                DeviceId = Xamarin.Essentials.DeviceInfo.Name,
                DeviceModel = Xamarin.Essentials.DeviceInfo.Idiom.ToString() + "|" + Xamarin.Essentials.DeviceInfo.Model + "|" + Xamarin.Essentials.DeviceInfo.DeviceType.ToString() + "|" + Xamarin.Essentials.DeviceInfo.Manufacturer,
                Id = Guid.NewGuid(),
                Notes = "",
                OrderId = orderId,
                Price = (decimal)product.Price,
                ProductId = product.ProductId,
                PurchaseToken = purchaseToken,
                UserId = userId,
                YouTubeChannelId = channelYouTubeId,
                ProductName = product.Name
            };

            // The same endpoint receives payments from both platforms. Only the result of the
            // remote post is returned, and nothing is stored locally here.
            return await PostRemoteAsync<MobileSubscriptionProxy>(ApplicationSettings.GetFullUrl("/mobileapi/payments/ProcessIPhonePayment_v2"), subscriptionProxy).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the store's display price for one subscription product, or throws an Exception
        /// carrying a user-facing message. The platform argument is matched against the exact text
        /// "iOS"; any other value is shown as the Play Store.
        /// </summary>
        public static async Task<string> GetLocalizedPriceAsync(string productId, string platform)
        {
            IInAppBilling billing = CrossInAppBilling.Current;
            string store = platform == "iOS" ? "App Store" : "Play Store";

            try
            {
                var ids = new string[] { productId };

                //connecting to In App Billing service
                var connected = await billing.ConnectAsync().ConfigureAwait(false);
                // This Exception is thrown inside the try, so the general catch below wraps it,
                // and callers see the generic loading message with this one as the inner
                // exception.
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    throw new Exception("Sorry, we could not connect to the " + store);
                }


                //check purchases
                var products = await billing.GetProductInfoAsync(ItemType.Subscription, ids).ConfigureAwait(false);

                // Covers both a null result and an empty one, so First below always has an item.
                if (products == null || products.Count() == 0)
                {
                    throw new Exception("No products found.");
                }

                // Produces the localized price text, a space, then the currency code, taken from
                // the first product returned.
                return products.First().LocalizedPrice + " " + products.First().CurrencyCode;
            }
            catch (InAppBillingPurchaseException e)
            {
                string message = string.Empty;
                // Only four store errors get their own message. Any other PurchaseError leaves
                // message empty and falls through to the generic text below.
                switch (e.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        //Offline maybe? (No internet connection to make a payment request)
                        message = "Currently the " + store + " seems to be unavailble. Try again later.";
                        break;
                    case PurchaseError.BillingUnavailable:
                        //Billing API version is not supported for the type requested
                        message = "Billing seems to be unavailable, please try again later.";
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = "Payment seems to be invalid, please try again.";
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = "Payment does not seem to be enabled/allowed, please try again.";
                        break;
                }

                if (!string.IsNullOrWhiteSpace(message))
                {
                    // An exception thrown from this catch block is not caught by the sibling catch
                    // (Exception) clause. It leaves the method after the finally block runs.
                    throw new Exception(message, e);
                }
                else
                {
                    throw new Exception("Sorry, there was an error loading product information.", e);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Sorry, there was an error loading product information.", ex);
            }
            finally
            {
                // Runs on every exit path, including the throws above, so the billing connection
                // is not left open after a price lookup.
                await billing.DisconnectAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns a TaskResult whose ErrorMessage is set on any failure and left untouched on
        /// success; exceptions are logged and turned into messages rather than rethrown. The store
        /// session is closed before the server is contacted, so PostPaymentAsync and the local user
        /// update run without a store connection.
        /// </summary>
        public static async Task<TaskResult> ProcessPurchaseAsync(ElroTra.Proxies.Mobile.MobileSubscriptionType product, Guid contextUserId, string channelId)
        {
            InAppBillingPurchase purchase = null;
            TaskResult ret = new TaskResult();
            // Used only in user messages, so any non-iOS platform is described as the Play Store.
            string storeName = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS ? "iTunes" : "the Play Store";
            try
            {
                // The early returns inside this try still run the finally block, which calls
                // DisconnectAsync.
                if (!Plugin.InAppBilling.CrossInAppBilling.IsSupported)
                {
                    MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync", "Sorry, payments are not yet supported on this device.");
                    ret.ErrorMessage = "Sorry, payments are not yet supported on this device.";
                    return ret;
                }

                //connecting to In App Billing service
                var connected = await Plugin.InAppBilling.CrossInAppBilling.Current.ConnectAsync().ConfigureAwait(false);
                // A failed connection is logged and returned as a message; PurchaseAsync is never
                // attempted.
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync", "Sorry, we could not connect to " + storeName);
                    ret.ErrorMessage = "Sorry, we could not connect to " + storeName;
                    return ret;
                }

                //try to purchase item
                purchase = await Plugin.InAppBilling.CrossInAppBilling.Current.PurchaseAsync(product.ProductId, ItemType.Subscription).ConfigureAwait(false);

                //possibility that a null came through.
                if (Device.RuntimePlatform == "Android" && purchase != null && purchase.State == PurchaseState.Purchased)
                {
                    // NOTE:  We are manually acknowledging Google Play Store purchases for now so we don't have to go through through Google's Server side API.
                    var purchaseInfo = await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                    // FinalizePurchaseAsync returns pairs of id and success flag. A false flag or
                    // an empty id throws, and the general catch turns that into the generic
                    // purchase error.
                    if ((purchaseInfo.Any(p => !p.Item2 || string.IsNullOrEmpty(p.Item1))))
                    {
                        throw new Exception("Unable to acknowledge purchase.");
                    }
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                // The log notes whether PurchaseAsync had already returned a purchase when the
                // store error was raised.
                MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync", ex.PurchaseError.ToString() + "|purchaseIsNull?=" + (purchase == null).ToString() + "|" + ex.ToString());

                string message = string.Empty;
                switch (ex.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        //Offline maybe? (No internet connection to make a payment request
                        message = "Currently " + storeName + " seems to be unavailble. Try again later.";
                        break;
                    case PurchaseError.BillingUnavailable:
                        //Billing API version is not supported for the type requested
                        message = "Billing seems to be unavailable, please try again later.";
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = "Payment seems to be invalid, please try again.";
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = "Payment does not seem to be enabled/allowed, please try again.";
                        break;
                    // Store errors without a specific message get a second log entry tagged as the
                    // default case, plus the generic message for the user.
                    default:
                        MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync:default", ex.ToString());
                        message = "Sorry, there was an error processing the purchase request.";
                        break;
                }
                ret.ErrorMessage = message;
                return ret;
            }
            catch (Exception ex)
            {
                MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync", ex.ToString());
                ret.ErrorMessage = "Sorry, there was an error processing the purchase request.";
                return ret;
            }
            finally
            {
                // Disconnects after a successful purchase as well as after every early return and
                // caught error, before the result is recorded on the server.
                await Plugin.InAppBilling.CrossInAppBilling.Current.DisconnectAsync().ConfigureAwait(false);
            }

            // Reached only when the try block finished without returning. A null purchase means
            // the store gave no result, so nothing is sent to the server.
            if (purchase == null)
            {
                //Not purchased
                MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync", "Purchase was not completed! (Billing Error)");
                ret.ErrorMessage = "Purchase was not completed! (Billing Error)";
                return ret;
            }

            //Purchased, save this information
            var orderId = purchase?.Id ?? "303030";
            // purchase is non-null at this point, so the fallbacks here apply only when an
            // individual field is null; orderId uses its own fixed fallback on the line above.
            var token = purchase?.PurchaseToken ?? String.Empty;
            var state = purchase?.State ?? PurchaseState.Purchased;

            // The state decides whether the order is recorded. States in the first group only
            // return a message; states in the second group are posted to the server.
            switch (state)
            {
                // These four states are logged and reported with the state name in the message,
                // and nothing is saved.
                case PurchaseState.Canceled:
                case PurchaseState.Purchasing:
                case PurchaseState.Restored:
                case PurchaseState.FreeTrial:
                    //Normal errors
                    MobileErrorsService.LogError("ElroTra.Mobile.Services.PaymentsService", "ProcessPurchaseAsync", "Sorry, there was an error: \"" + state.ToString() + "\"");
                    ret.ErrorMessage = "Sorry, there was an error: \"" + state.ToString() + "\"";
                    return ret;
                // All four of these states go on to PostPaymentAsync with the same order id and
                // token.
                case PurchaseState.Purchased:
                case PurchaseState.Refunded:
                case PurchaseState.Failed:
                case PurchaseState.Deferred:
                    //If purchased, record this to our API in user's license
                    //Save purchase information with id
                    var mobileSubscriptionProxy = await PostPaymentAsync(contextUserId, product, orderId, token, channelId).ConfigureAwait(false);

                    //Payment information was saved successfully
                    if (mobileSubscriptionProxy != null)
                    {
                        //Update local user's object so it syncs
                        var u = await UsersService.GetLocalAsync(contextUserId).ConfigureAwait(false);
                        // Changes only the local copy of the user; InsertObject writes it back to
                        // the data store.
                        u.MobileLicenseType = MobileLicenseTypes.UnlimitedSubscription;
                        await DataStore.InsertObject<User>(u);
                    }
                    else
                    {
                        // Logged with the user and order ids and an extra true flag, since the
                        // store purchase went through but the server has no record of it.
                        MobileErrorsService.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, "PURCHASE NOT SAVED. UserId: " + contextUserId + ", OrderId: " + orderId, true);
                        ret.ErrorMessage = "Sorry, there was an error saving purchase information: \"" + state.ToString() + "\"";
                        return ret;
                    }
                    break;
                default:
                    break;
            }

            // On success ErrorMessage is never assigned, which is how callers tell success from
            // failure.
            return ret;
        }

        /// <summary>
        /// Asks the server for the user's subscription by posting a proxy with only UserId set.
        /// RestoreIPhonePurchaseAsync treats a result with a non-empty OrderId as proof of payment.
        /// </summary>
        public static async Task<MobileSubscriptionProxy> GetUserSubscriptionAsync(Guid userId)
        {
            var subscriptionProxy = new MobileSubscriptionProxy()
            {
                UserId = userId
            };

            return await PostRemoteAsync<MobileSubscriptionProxy>(ApplicationSettings.GetFullUrl("/mobileapi/payments/GetUserSubscription_v2"), subscriptionProxy).ConfigureAwait(false);
        }

        /// <summary>
        /// Restores the unlimited license from an existing store subscription. It needs both a
        /// store purchase matching this platform's MonthlySubscription product and a server record
        /// with an OrderId; nothing is posted to the server.
        /// </summary>
        public static async Task<TaskResult> RestoreIPhonePurchaseAsync(Guid userId)
        {
            TaskResult ret = new TaskResult();
            string storeName = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS ? "iTunes" : "the Play Store";
            try
            {
                // Unlike ProcessPurchaseAsync, this method's failures are not sent to
                // MobileErrorsService; they are only returned as messages.
                if (!CrossInAppBilling.IsSupported)
                {
                    ret.ErrorMessage = "Sorry, payments are not yet supported on this device.";
                    return ret;
                }

                //connecting to In App Billing service
                var connected = await CrossInAppBilling.Current.ConnectAsync().ConfigureAwait(false);
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    ret.ErrorMessage = "Sorry, we could not connect to " + storeName;
                    return ret;
                }

                //check purchases
                var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription).ConfigureAwait(false);

                //possibility that a null came through.
                if (purchases == null)
                {
                    //No billing purchases, don't do anything
                    ret.ErrorMessage = "Purchase was not completed! (Billing Error)";
                    return ret;
                }

                // Only the product id for the current platform counts; a store subscription to any
                // other product is reported as no payment found.
                if (purchases.Any(p => p.ProductId == MonthlySubscription.ProductId))
                {

                    var mobileSub = await GetUserSubscriptionAsync(userId).ConfigureAwait(false);
                    // A store purchase alone is not enough. The server must also return a
                    // subscription with an order id before the local license changes.
                    if (mobileSub != null && !String.IsNullOrEmpty(mobileSub.OrderId))
                    {
                        //Update local user's object so it syncs
                        var u = await UsersService.GetLocalAsync(userId).ConfigureAwait(false);
                        u.MobileLicenseType = MobileLicenseTypes.UnlimitedSubscription;
                        await DataStore.InsertObject<User>(u);
                    }
                    else
                    {
                        //No purchase, don't do anything
                        ret.ErrorMessage = "Sorry, no existing payment found for this Channel.";
                        return ret;
                    }
                }
                else
                {
                    //No purchase, don't do anything
                    ret.ErrorMessage = "Sorry, no existing payment found for this Channel.";
                    return ret;
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                string message = string.Empty;
                switch (ex.PurchaseError)
                {
                    case PurchaseError.AppStoreUnavailable:
                        //Offline maybe? (No internet connection to make a payment request
                        message = "Currently " + storeName + " seems to be unavailble. Try again later.";
                        break;
                    case PurchaseError.BillingUnavailable:
                        //Billing API version is not supported for the type requested
                        message = "Billing seems to be unavailable, please try again later.";
                        break;
                    case PurchaseError.PaymentInvalid:
                        message = "Payment seems to be invalid, please try again.";
                        break;
                    case PurchaseError.PaymentNotAllowed:
                        message = "Payment does not seem to be enabled/allowed, please try again.";
                        break;
                    default:
                        message = "Sorry, there was an error processing the purchase request.";
                        break;
                }
                ret.ErrorMessage = message;
                return ret;
            }
            catch (Exception)
            {
                // The "(A01)" suffix tells this general failure apart from the matching message in
                // ProcessPurchaseAsync.
                ret.ErrorMessage = "Sorry, there was an error processing the purchase request. (A01)";
                return ret;
            }
            finally
            {
                // Closes the store session on every path, including the early returns above.
                await CrossInAppBilling.Current.DisconnectAsync().ConfigureAwait(false);
            }

            // Reached only after the local user was updated, so ErrorMessage is unset here.
            return ret;
        }

    }
}
