using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElroTra.Mobile.Data.Models;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChannelsListPage : BasePage<ChannelsListPageViewModel>
	{
		/// <summary>
		/// Must run InitializeComponent so the compiled XAML elements exist before use.
		/// </summary>
		public ChannelsListPage()
		{
			InitializeComponent();
		}
	}
}
