/*
 * A ContentView subclass with only an empty constructor, adding no behavior.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI.Controls
{
    public class KeyboardAwareView : ContentView
    {
        #region Constructors

        public KeyboardAwareView()
        {
        }

        #endregion
    }
}
