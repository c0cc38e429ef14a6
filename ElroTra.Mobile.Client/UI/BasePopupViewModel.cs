/*
 * An empty bindable base class for popup view models, adding no members.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class BasePopupViewModel : BindableObject
    {
        public BasePopupViewModel()
        {
        }
    }
}
