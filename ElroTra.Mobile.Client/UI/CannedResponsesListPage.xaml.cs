/*
 * Shows the canned responses list screen, keeping its view model in the page's binding context.
 * The constructor builds the XAML layout and subscribes to Appearing, so a load event is tracked
 * each time the page appears. Dispose removes that subscription. Errors during construction or
 * tracking are logged, not rethrown.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CannedResponsesListPage : BasePage<CannedResponsesListPageViewModel>, IDisposable
    {
        public override CannedResponsesListPageViewModel ViewModel
        {
            // The as-cast yields null when the binding context holds any other type.
            get { return BindingContext as CannedResponsesListPageViewModel; }
            set { BindingContext = value; }
        }

        public CannedResponsesListPage()
        {
            try
            {
                InitializeComponent();

                // This handler stays attached until Dispose detaches it.
                Appearing += Page_Appearing;
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false);
            }
        }

        private void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Runs on every appearance, not only the first.
                EventTracker.TrackEvent(MobileActionTypes.CannedResponses_List_Load);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        public void Dispose()
        {
            Appearing -= Page_Appearing;
        }
    }
}
