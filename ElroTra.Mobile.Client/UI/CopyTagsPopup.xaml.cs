/*
 * Code-behind for a popup page that exposes its Xamarin.Forms binding context as a typed view
 * model.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using ElroTra.Mobile.Client.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyTagsPopup : BasePopupPage
    {
        public CopyTagsPopupViewModel ViewModel
        {
            // The as cast returns null when the binding context is unset or of another type.
            get { return this.BindingContext as CopyTagsPopupViewModel; }
            set { this.BindingContext = value; }
        }
        public CopyTagsPopup()
        {
            InitializeComponent();
        }
    }
}
