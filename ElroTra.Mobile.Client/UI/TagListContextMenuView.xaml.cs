/*
 * Content view whose compiled XAML markup binds to the tag lists page view model given at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagListContextMenuView : ContentView
    {
        public TagListContextMenuView(TagListsListPageViewModel viewModel)
        {
            InitializeComponent();
            // Markup bindings read from this view model.
            BindingContext = viewModel;
        }
    }
}
