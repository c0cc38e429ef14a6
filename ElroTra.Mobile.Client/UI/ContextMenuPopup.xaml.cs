/*
 * Hosts a caller-supplied view in a popup whose closing can be awaited through PopupClosedTask.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContextMenuPopup : BasePopupPage
    {
        public ContextMenuPopup(View contextView)
        {
            InitializeComponent();

            // Runs after InitializeComponent, which creates ContextMenu from the XAML.
            ContextMenu.Content = contextView;
        }
    }
}
