/*
 * Code-behind for a compiled-XAML content view that adds no behavior beyond loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoHeaderView : ContentView
	{
		public VideoHeaderView()
		{
			// Builds the elements declared in the paired XAML file.
			InitializeComponent();
		}
	}
}
