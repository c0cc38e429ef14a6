/*
 * Xamarin.Forms page whose view model is kept in its BindingContext, with its layout built from
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class CannedResponseSelectPage : BasePage<CannedResponseSelectPageViewModel> {
		public override CannedResponseSelectPageViewModel ViewModel {
			// Yields null when the BindingContext is unset or holds another type.
			get => this.BindingContext as CannedResponseSelectPageViewModel;
			set => this.BindingContext = value;
		}

		public CannedResponseSelectPage () {
			this.InitializeComponent ();
		}
	}
}
