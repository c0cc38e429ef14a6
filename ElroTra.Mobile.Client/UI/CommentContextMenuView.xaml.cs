/*
 * Xamarin.Forms view whose compiled XAML bindings read from the comments list view model its
 * creator passes in.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentContextMenuView : ContentView
    {
        public CommentContextMenuView(CommentsListPageViewModel viewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the bindings built from the XAML use this view
            // model.
            BindingContext = viewModel;
        }
    }
}
