using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoContextMenuView : ContentView
	{
		public VideoContextMenuView (VideosListPageViewModel viewModel)
		{
			InitializeComponent ();

			// The XAML bindings read ContextMenuItem (with its Privacy) and both commands from this view
			// model.
			BindingContext = viewModel;
		}
	}
}
