/*
 * A compiled-XAML view that displays its markup bound to the news list page view model it
 * receives.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsContextMenuView : ContentView
    {
        public NewsContextMenuView(NewsListPageViewModel viewModel)
        {
            InitializeComponent();
            // Child elements declared in the XAML inherit this binding context.
            BindingContext = viewModel;
        }
    }
}
