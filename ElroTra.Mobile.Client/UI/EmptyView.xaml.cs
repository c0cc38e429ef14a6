/*
 * Compiled XAML page derived from BaseView; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyView : BaseView
    {
        public EmptyView()
        {
            // Builds the child elements defined in the XAML.
            InitializeComponent();
        }
    }
}
