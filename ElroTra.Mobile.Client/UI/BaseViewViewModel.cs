/*
 * An empty bindable base class for view view-models, adding no members.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class BaseViewViewModel : BindableObject
    {
        public BaseViewViewModel()
        {
        }
    }
}
