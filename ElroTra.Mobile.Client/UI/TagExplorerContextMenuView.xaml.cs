/*
 * A Xamarin.Forms view that builds its layout from compiled XAML and binds it to a supplied
 * tag-explorer view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagExplorerContextMenuView : ContentView
    {
        public TagExplorerContextMenuView(TagExplorerPageViewModel viewModel)
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against the view model passed to the
            // constructor.
            BindingContext = viewModel;
        }
    }
}
