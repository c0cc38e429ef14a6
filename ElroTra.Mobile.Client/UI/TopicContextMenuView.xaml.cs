/*
 * Builds a content view from compiled XAML, with its bindings reading from the topics list page
 * view model passed to the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicContextMenuView : ContentView
    {
        public TopicContextMenuView(TopicsListPageViewModel viewModel)
        {
			InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
