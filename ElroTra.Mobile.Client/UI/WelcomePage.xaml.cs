/*
 * Builds a carousel page from its compiled XAML and logs any loading failure instead of letting it
 * escape the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : CarouselPage
    {
        public WelcomePage()
        {
            try
            {
                this.InitializeComponent();
            }

            catch (Exception ex)
            {
                // Logged with the page's full type name and the constructor's name; the exception
                // is swallowed, so the page is still created, possibly without its XAML content.
                ElroTra.Mobile.Client.Code.Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }

        }
    }
}
