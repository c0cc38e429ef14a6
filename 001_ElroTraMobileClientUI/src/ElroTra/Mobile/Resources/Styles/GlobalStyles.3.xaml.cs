using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Resources.Styles
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class GlobalStyles : ResourceDictionary
    {

    }
}
