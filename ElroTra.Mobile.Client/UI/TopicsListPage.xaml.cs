/*
 * Shows the topics list page, keeping its view model in the BindingContext and recording a
 * tracking event each time the page appears. The constructor loads the XAML and subscribes to
 * Appearing; Dispose removes that handler before disposing the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElroTra.Mobile.Client.Code;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicsListPage : BasePage<TopicsListPageViewModel>, System.IDisposable
    {
        public override TopicsListPageViewModel ViewModel
        {
            // A BindingContext of any other type reads back as null rather than throwing.
            get { return BindingContext as TopicsListPageViewModel; }
            set { BindingContext = value; }
        }

        public TopicsListPage()
        {
            // Errors here are logged and swallowed, so the page may exist without its XAML
            // controls or Appearing handler.
            try
            {
                // Control setup
                InitializeComponent();

                // Event subscriptions
                Appearing += Page_Appearing;
            }
            catch (System.Exception ex)
            {
                // Log the error
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false);
            }
        }

        void Page_Appearing(object sender, System.EventArgs e)
        {
            // This runs on every appearance, so returning to the page records the load event
            // again.
            try
            {
                // Track event
                EventTracker.TrackEvent(MobileActionTypes.VideoTopics_List_Load);
            }
            catch (System.Exception ex)
            {
                // Log the error
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, true);
            }
        }

        /// <summary>
        /// The handler is removed first so that a disposed page records no further loads.
        /// </summary>
        public void Dispose()
        {
            // Event subscriptions
            Appearing -= Page_Appearing;

            // Dispose of the base instance
            base.Dispose();
        }
    }
}
