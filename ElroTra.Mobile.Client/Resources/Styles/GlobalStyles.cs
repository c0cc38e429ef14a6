using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Resources.Styles
{
    [XamlFilePath("Resources\\Styles\\GlobalStyles.xaml")]
    public partial class GlobalStyles : ResourceDictionary
    {
    }
}
