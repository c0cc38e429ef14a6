using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElroTra.Mobile.Data.ViewModels;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoContextMenuView : ContentView
	{
		public VideoContextMenuView (VideosListPageViewModel viewModel)
		{
			InitializeComponent ();

			// The XAML bindings read ContextMenuItem, Privacy and both commands from this view
			// model.
			BindingContext = viewModel;
		}
	}
}
