/*
 * Hosts the suggested-tags list: it builds the XAML layout, records a load event whenever the page
 * appears, and keeps its view model in BindingContext. The Appearing handler is attached in the
 * constructor and detached in Dispose before the base disposal runs.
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
    public partial class SuggestedTagsListPage : BasePage<SuggestedTagsListPageViewModel>, IDisposable
    {
        public SuggestedTagsListPage()
        {
            try
            {
                InitializeComponent();

                // Attached only after InitializeComponent succeeds, so a failed layout build
                // leaves no handler and no load events.
                this.Appearing += Page_Appearing;

            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
        }

        private void Page_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Runs on every appearance, so returning to the page records the event again.
                EventTracker.TrackEvent(MobileActionTypes.SuggestedTags_Main_Load);
            }
            catch (Exception exc)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, exc, true);
            }
        }

        public void Dispose()
        {
            this.Appearing -= Page_Appearing;

            base.Dispose();
        }

        public override SuggestedTagsListPageViewModel ViewModel
        {
            // Gives null when BindingContext holds another type.
            get => BindingContext as SuggestedTagsListPageViewModel;
            set => BindingContext = value;
        }
    }
}
