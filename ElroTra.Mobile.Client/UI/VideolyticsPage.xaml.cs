/*
 * A page built from compiled XAML that stores its view model in BindingContext, so XAML bindings
 * and ViewModel use the same object.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideolyticsPage : BasePage<VideolyticsPageViewModel>
	{
        public override VideolyticsPageViewModel ViewModel
        {
            // Returns null when BindingContext is unset or holds a different type.
            get => BindingContext as VideolyticsPageViewModel;
            set => BindingContext = value;
        }

        public VideolyticsPage ()
		{
			InitializeComponent ();
		}
	}
}
