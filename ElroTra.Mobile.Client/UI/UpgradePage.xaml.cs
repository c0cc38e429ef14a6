/*
 * A Xamarin.Forms page that records an upgrade-load tracking event each time it appears, keeping
 * its view model as the binding context. The constructor attaches the Appearing handler and
 * Dispose detaches it.
 */
using System;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class UpgradePage : BasePage<UpgradePageViewModel>, IDisposable
    {
        public override UpgradePageViewModel ViewModel
        {
            // The "as" cast yields null when the binding context holds any other type.
            get { return BindingContext as UpgradePageViewModel; }
            set { BindingContext = value; }
        }

        public UpgradePage()
        {
            try
            {
                InitializeComponent();
                // Subscribed once per instance; Dispose removes this same handler.
                this.Appearing += UpgradePage_Appearing;
            }
            catch (Exception ex) { Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false); }
        }
        
        void UpgradePage_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Runs on every appearance, not only the first, so returning to the page logs
                // again.
                EventTracker.TrackEvent(Proxies.Enums.MobileActionTypes.MobileApplication_Upgrade_Load);
            }
            catch (Exception ex){ Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true); }
        }

        public void Dispose()
        {
            // Detaches the constructor's handler before the base cleanup runs.
            this.Appearing -= UpgradePage_Appearing;
            base.Dispose();
        }

    }
}
