using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideolyticsPage : BasePage<VideolyticsPageViewModel>
    {
        public VideolyticsPage()
        {
            // Named elements from the XAML stay null until this runs.
            InitializeComponent();
        }
    }
}
