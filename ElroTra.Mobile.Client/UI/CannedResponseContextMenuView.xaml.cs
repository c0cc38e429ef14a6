/*
 * Compiled XAML view whose bindings resolve against a view model passed into its constructor.
 */
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CannedResponseContextMenuView : Xamarin.Forms.ContentView
    {
        public CannedResponseContextMenuView(CannedResponsesListPageViewModel viewModel)
        {
            InitializeComponent ();
            // Bindings without their own source read from this view model.
            BindingContext = viewModel;
        }
    }
}
