/*
 * Loads the view's compiled XAML layout on construction, logging any failure instead of letting it
 * escape.
 */
using System;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FooterTwoButtonView : BaseView
    {
        public FooterTwoButtonView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // After a logged failure the object is still created, possibly without its XAML
                // content.
                Code.Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
