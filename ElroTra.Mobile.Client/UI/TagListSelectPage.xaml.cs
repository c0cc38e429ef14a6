/*
 * Exposes the page's BindingContext as its typed view model and loads the compiled XAML layout
 * when constructed.
 */
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagListSelectPage : BasePage<TagListSelectPageViewModel>
    {
        public override TagListSelectPageViewModel ViewModel
        {
            // Returns null, without throwing, when the binding context is unset or of another
            // type.
            get { return BindingContext as TagListSelectPageViewModel; }
            set { BindingContext = value; }
        }

        public TagListSelectPage()
        {
            InitializeComponent();
        }
    }
}
