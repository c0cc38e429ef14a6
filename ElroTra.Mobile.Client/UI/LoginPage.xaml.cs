/*
 * Code-behind for the login page: on appearing it logs a tracking event, stores iOS safe-area
 * insets in shared application settings, shows the tab bar and warns if the browser flag is set,
 * and on disappearing it hides the tab bar again. Tab-bar visibility is changed only by sending
 * messages that other listeners act on. Every handler catches and logs its own exceptions, so
 * failures never reach the caller.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;


namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BasePage<LoginPageViewModel>, IDisposable
    {
        /// <summary>
        /// Always false, so this page opts out of the system padding the base page offers.
        /// </summary>
        public override bool ApplySystemPadding
        {
            get
            {
                return false;
            }
        }

        public override LoginPageViewModel ViewModel
        {
            // The view model is the binding context itself; the getter yields null when the
            // context is some other type.
            get => BindingContext as LoginPageViewModel;
            set => BindingContext = value;
        }

        public LoginPage()
        {
            try
            {
                InitializeComponent();
                this.Appearing += LoginPage_Appearing;
                this.Disappearing += LoginPage_Disappearing;
            }
            catch (Exception ex)
            {
                // Errors here are logged, not rethrown, so construction still completes even if
                // loading the XAML failed.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void LoginPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                EventTracker.TrackEvent(Proxies.Enums.MobileActionTypes.MobileApplication_Login_Load);

                if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    // The insets are read again on each appearance, so the latest values overwrite
                    // earlier ones in the shared settings.
                    var safeAreaInsets = this.On<iOS>().SafeAreaInsets();
                    ApplicationSettings.SystemPaddingBottom = safeAreaInsets.Bottom;
                    ApplicationSettings.SystemPaddingTop = safeAreaInsets.Top;
                }

                MessagingCenterHelper.SendMessage(MessagingCenterKeys.ShowTabBar);

                if (ApplicationSettings.DoesNotHaveChromeInstalled)
                {
                    Code.MessageHelper.ShowMessage("Chrome needs to be installed and set as the default browser in order to log into ElroTra. It doesn't appear you have Chrome installed. If you are unable to log in, please install Chrome, set it as your default browser, and try again.", 0);
                }
            }
            catch(Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        private void LoginPage_Disappearing(object sender, EventArgs e)
        {
            try
            {
                MessagingCenterHelper.SendMessage(MessagingCenterKeys.HideTabBar);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// Declared with new, so it hides the base Dispose rather than overriding it; a call
        /// through a base-typed reference skips the unsubscription here.
        /// </summary>
        public new void Dispose()
        {
            Appearing -= LoginPage_Appearing;
            base.Dispose();
        }
    }
}
