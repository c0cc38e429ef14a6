/*
 * Menu page code-behind that keeps its view model in BindingContext, so XAML bindings and
 * ViewModel share one object.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : BasePage<MenuPageViewModel>
    {
        public override MenuPageViewModel ViewModel
        {
            // Yields null rather than throwing when BindingContext holds another type.
            get { return BindingContext as MenuPageViewModel; }
            set { BindingContext = value; }
        }

        public MenuPage()
        {
            InitializeComponent();
        }
    }
}
