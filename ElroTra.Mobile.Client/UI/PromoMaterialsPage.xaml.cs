/*
 * Code-behind for a compiled XAML page that stores its view model in BindingContext, so bindings
 * and ViewModel share one object.
 */
using Xamarin.Forms.Xaml;
namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PromoMaterialsPage : BasePage<PromoMaterialsPageViewModel>
	{
		/// <summary>
		/// The as cast yields null when BindingContext holds another type.
		/// </summary>
		public override PromoMaterialsPageViewModel ViewModel { get => BindingContext as PromoMaterialsPageViewModel; set => BindingContext = value; }
		public PromoMaterialsPage()
		{
			InitializeComponent();
		}
	}
}
