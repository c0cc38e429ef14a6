/*
 * Shows the milestones list. Each time the page appears it may clear a placeholder list and show a
 * one-time notice, then hides the view model's badge and records a tracking event. The constructor
 * subscribes the appearing handler and Dispose removes it. Errors in both are logged rather than
 * thrown.
 */
using System;
using System.Linq;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Enums;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MilestonesListPage : BasePage<MilestonesListPageViewModel>, IDisposable
    {
        public override MilestonesListPageViewModel ViewModel
        {
            // Cast with "as", so this is null if the binding context is another type; the
            // appearing handler would then fail and log the error.
            get => this.BindingContext as MilestonesListPageViewModel;
            set => this.BindingContext = value;
        }

        public MilestonesListPage()
            : base()
        {
            try
            {
                InitializeComponent();

                this.Appearing += Page_Appearing;
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
        }

        void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Matches only a list of exactly three items whose titles all contain "-1". Three
                // such items plus a fourth item do not trigger it.
                if (!ApplicationSettings.HasShownMilestonesNewUserMessage
                && ViewModel.Items.Where(i => i.Title.Contains("-1")).Count() == 3 && ViewModel.Items.Count() == 3)
                {
                    // Set before clearing and messaging, so the notice is not shown again even if
                    // a later step throws.
                    ApplicationSettings.HasShownMilestonesNewUserMessage = true;
                    ViewModel.Items.Clear();

                    MessageHelper.ShowMessage("Your channel appears to be new to ElroTra and doesn't have milestones yet, or ElroTra is experiencing a temporary server error. Please check back periodically.");
                }

                ViewModel.HideBadge();

                EventTracker.TrackEvent(MobileActionTypes.Channel_Home_ViewedMilestonesTab);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        public void Dispose()
        {
            // Detached before base disposal so the handler no longer runs on this page.
            this.Appearing -= Page_Appearing;

            base.Dispose();
        }
    }
}
