/*
 * Code-behind for a view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingView
    {
        public LoadingView()
        {
            // Builds the elements declared in the XAML; without this call the view is empty.
            InitializeComponent();
        }
    }
}
