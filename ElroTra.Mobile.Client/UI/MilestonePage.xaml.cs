/*
 * Binds the page to a MilestonePageViewModel held in BindingContext. Each time the page appears,
 * it records a milestone-load event and then clears the view model's busy flag on the main thread.
 * Dispose detaches that appearing handler.
 */
using System;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MilestonePage : BasePage<MilestonePageViewModel>, IDisposable
    {
        /// <summary>
        /// Reads through an "as" cast, so this returns null when BindingContext holds any other
        /// type.
        /// </summary>
        public override MilestonePageViewModel ViewModel { get { return BindingContext as MilestonePageViewModel; } set { BindingContext = value; } }

        public MilestonePage()
        {
            try
            {
                InitializeComponent();

                // Runs only if InitializeComponent succeeds; otherwise the error is logged and no
                // handler is attached.
                Appearing += MilestonePage_Appearing;
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        void MilestonePage_Appearing(object sender, EventArgs e)
        {
            try
            {
                EventTracker.TrackEvent(Proxies.Enums.MobileActionTypes.Milestones_Milestone_Load);
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true);
            }
            finally
            {
                // Sits in finally so the busy flag is cleared even when tracking fails.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { ViewModel.IsBusy = false; });
            }
        }

        public new void Dispose()
        {
            base.Dispose();
            // Unsubscribes so the page no longer runs the tracking handler after disposal.
            Appearing -= MilestonePage_Appearing;
        }
    }
}
