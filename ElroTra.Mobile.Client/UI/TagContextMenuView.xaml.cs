/*
 * Builds a context-menu view from its compiled XAML and binds it to the tag list view model passed
 * in.
 */
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Client.Code;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class TagContextMenuView : ContentView
    {   

        public TagContextMenuView ( TagsListPageViewModel viewModel )
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            this.BindingContext = viewModel;   
        }

    }
}
