/*
 * Backs a subscription upgrade page with bindable price and cancellation text and four commands
 * the page binds to. The constructor wires the commands and builds a date seven days ahead. The
 * cancellation notice uses that date, and so does the billing line that LoadViewModel builds once
 * the localized price arrives. Purchase and restore call the payments service for the context
 * user, close the page on success and otherwise show the returned error message. Each command
 * handler sets its own command to null while it runs and creates it again in a finally block, so
 * extra taps do nothing until the work ends.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Xamarin.Forms.Xaml.Extensions;
using static Xamarin.Forms.BindableProperty;
using static Xamarin.Forms.BindingMode;

namespace ElroTra.Mobile.Client.UI
{
    public class UpgradePageViewModel : BasePageViewModel
    {
        #region Bindable Properties

        /// <summary>
        /// Stays at its empty default until LoadViewModel succeeds, and stays empty if the price
        /// lookup throws.
        /// </summary>
        public static readonly BindableProperty PriceProperty =
            Create(nameof(Price), typeof(string), typeof(UpgradePageViewModel), "");

        public string Price
        {
            get { return (string)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }


        public static readonly BindableProperty CancelByDateProperty =
            Create(nameof(CancelByDate), typeof(string), typeof(UpgradePageViewModel), "");

        public string CancelByDate
        {
            get { return (string)GetValue(CancelByDateProperty); }
            set { SetValue(CancelByDateProperty, value); }
        }


        /// <summary>
        /// Kept as formatted text rather than a DateTime, because both CancelByDate and Price only
        /// concatenate it.
        /// </summary>
        public static readonly BindableProperty CancelDateProperty =
            Create(nameof(CancelDate), typeof(string), typeof(UpgradePageViewModel), "");

        public string CancelDate
        {
            get { return (string)GetValue(CancelDateProperty); }
            set { SetValue(CancelDateProperty, value); }
        }


        /// <summary>
        /// The commands are bindable properties so that setting them to null and back notifies the
        /// bound controls.
        /// </summary>
        public static readonly BindableProperty PurchaseUpgradeCommandProperty =
            Create(nameof(PurchaseUpgradeCommand), typeof(ICommand), typeof(UpgradePageViewModel), null);

        public ICommand PurchaseUpgradeCommand
        {
            get { return (ICommand)GetValue(PurchaseUpgradeCommandProperty); }
            set { SetValue(PurchaseUpgradeCommandProperty, value); }
        }


        public static readonly BindableProperty RestorePurchasesCommandProperty =
        Create(nameof(RestorePurchasesCommand), typeof(ICommand), typeof(UpgradePageViewModel), null);

        public ICommand RestorePurchasesCommand
        {
            get { return (ICommand)GetValue(RestorePurchasesCommandProperty); }
            set { SetValue(RestorePurchasesCommandProperty, value); }
        }


        public static readonly BindableProperty ShowPrivacyCommandProperty =
            Create(nameof(ShowPrivacyCommand), typeof(ICommand), typeof(UpgradePageViewModel), null);

        public ICommand ShowPrivacyCommand
        {
            get { return (ICommand)GetValue(ShowPrivacyCommandProperty); }
            set { SetValue(ShowPrivacyCommandProperty, value); }
        }


        public static readonly BindableProperty ShowTOSCommandProperty =
            Create(nameof(ShowTOSCommand), typeof(ICommand), typeof(UpgradePageViewModel), null);

        public ICommand ShowTOSCommand
        {
            get { return (ICommand)GetValue(ShowTOSCommandProperty); }
            set { SetValue(ShowTOSCommandProperty, value); }
        }

        #endregion


        public UpgradePageViewModel()
        {
            PurchaseUpgradeCommand = new Command(PurchaseUpgrade);                                                  
            RestorePurchasesCommand = new Command(RestorePurchases);                                                  
            ShowPrivacyCommand = new Command(ShowPrivacy);                                                  
            ShowTOSCommand = new Command(ShowTOS);

            // The format gives an abbreviated month name in the current culture, the day without a
            // leading zero and a two-digit year. CancelDate has to be set first because the next
            // line reads it.
            CancelDate = DateTime.Today.AddDays(7).ToString("MMM d, yy");
            CancelByDate = "* You will not be not be charged if canceled before " + CancelDate;
        }

        /// <summary>
        /// Because this is async void, no exception can reach the command that invoked it, so every
        /// failure is caught and logged here without any message to the user.
        /// </summary>
        private async void PurchaseUpgrade()
        {
            try
            {
                // Cleared before the first await, so a second tap during the purchase cannot start
                // another purchase.
                PurchaseUpgradeCommand = null;
                App.Instance.IsBackgroundProcessing = true;

                // Reads ContextUserId.Value and the channel id at the moment of the tap. Anything
                // thrown while reading them ends in the catch block below.
                TaskResult result = await PaymentsService.ProcessPurchaseAsync(
                                            PaymentsService.MonthlySubscription, 
                                            ApplicationSettings.ContextUserId.Value, 
                                            ApplicationSettings.ContextChannelYouTubeId);
                
                if (result.Success)
                {
                    // The page is popped before the thank-you message, which shows for 10000 (the
                    // value passed), and the event is tracked only after that, on the success
                    // path.
                    await NavigationHelper.PopAsync();
                    MessageHelper.ShowMessage("Thank you for your purchase!\n\nYou now have UNLIMITED access to ElroTra Mobile for all of your channels.", 10000);
                    EventTracker.TrackEvent(MobileActionTypes.MobileApplication_Upgrade_Upgraded);
                }
                else
                {
                    MessageHelper.ShowError(result.ErrorMessage);
                }

            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                // Runs after success, after a reported failure and after an exception, so the
                // command and the app-wide background flag are always restored.
                PurchaseUpgradeCommand = new Command(PurchaseUpgrade);
                App.Instance.IsBackgroundProcessing = false;
            }
        }

        /// <summary>
        /// Follows the same steps as PurchaseUpgrade but passes only the user id to the restore
        /// call and tracks no event on success.
        /// </summary>
        private async void RestorePurchases()
        {
            try
            {
                // Disabled before the await for the same reason as PurchaseUpgradeCommand, to
                // block overlapping restore requests.
                RestorePurchasesCommand = null;
                App.Instance.IsBackgroundProcessing = true;

                TaskResult result = await PaymentsService.RestoreIPhonePurchaseAsync(ApplicationSettings.ContextUserId.Value);

                if (result.Success)
                {
                    await NavigationHelper.PopAsync();
                    MessageHelper.ShowMessage("Thank you - your purchase has been restored!\n\nYou now have UNLIMITED access to ElroTra Mobile for all your channels.", 10000);
                }
                else
                {
                    MessageHelper.ShowError(result.ErrorMessage);
                }

            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                RestorePurchasesCommand = new Command(RestorePurchases);
                App.Instance.IsBackgroundProcessing = false;
            }
        }

        /// <summary>
        /// The command is cleared on the calling thread. The navigation and the re-creation of the
        /// command then run on the main thread. Unlike purchase and restore, this does not touch
        /// the app-wide background flag.
        /// </summary>
        private async void ShowPrivacy()
        {            
            ShowPrivacyCommand = null;            
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToWebViewPage("ElroTra Privacy Policy", "https://www.elrotra.example/privacy");
                }
                catch (Exception e)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
                }
                finally
                {
                    // Placed inside the lambda, so the command comes back only after the
                    // navigation awaited above has finished or failed.
                    ShowPrivacyCommand = new Command(ShowPrivacy);
                }
            });
        }

        /// <summary>
        /// Same steps as ShowPrivacy, but for the terms-of-service web page.
        /// </summary>
        private async void ShowTOS()
        {            
            ShowTOSCommand = null;            
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToWebViewPage("ElroTra Terms Of Service", "https://www.elrotra.example/termsofuse");
                }
                catch (Exception e)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
                }
                finally
                {
                    ShowTOSCommand = new Command(ShowTOS);
                }
            });
        }

        /// <summary>
        /// Public and async void, so the caller cannot await it. Price fills in later, and the
        /// inherited IsBusy flag is cleared whether the lookup succeeds or not.
        /// </summary>
        public async void LoadViewModel()
        {
            try
            {
                // The lookup is hard-coded to the "iOS" platform and the monthly product id. For
                // example, if it returns "$4.99", Price becomes "* $4.99 billed monthly starting "
                // followed by CancelDate.
                Price = "* " + await PaymentsService.GetLocalizedPriceAsync(PaymentsService.MonthlySubscription.ProductId, "iOS") + " billed monthly starting " + CancelDate;
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
