/*
 * Code-behind for a compiled XAML footer view. An exception while building its content is logged
 * instead of thrown, leaving the view as far as it was built.
 */
using System;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FooterOneButtonView : BaseView
    {
        public FooterOneButtonView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Code.Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
