using FFImageLoading.Forms;
using ElroTra.Mobile.Client.Navigation;
using ElroTra.Mobile.Client.Tools;
using ElroTra.Mobile.Client.ViewModel;
using ElroTra.Mobile.Data;
using ElroTra.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChannelsListPage : BasePage<ChannelsListPageViewModel>
    {
        /// <summary>
        /// Channel list page typed to ChannelsListPageViewModel.
        /// </summary>
        public ChannelsListPage()
        {
            InitializeComponent();
            // BindingContext is set after InitializeComponent, so bindings declared in the XAML
            // resolve against ViewModel from BasePage.
            BindingContext = ViewModel;
        }
    }
}
