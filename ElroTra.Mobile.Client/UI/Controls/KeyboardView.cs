/*
 * A Grid subclass whose only addition is a settable TabbarHeight value.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI.Controls
{
    public class KeyboardView : Grid
    {
        public KeyboardView()
        {
        }

        public double TabbarHeight { get; set; }
    }
}
