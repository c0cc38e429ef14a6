/*
 * A ContentPage subclass with only an empty constructor, adding no behavior.
 */
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI.Controls
{
    public class TBCarouselContentPage : ContentPage
    {
        #region Constructors

        public TBCarouselContentPage()
        {
        }

        #endregion
    }
}
