/*
 * Keeps the page's view model in the Xamarin.Forms BindingContext, so XAML bindings and code share
 * one object; the constructor loads the compiled XAML and logs any failure instead of rethrowing.
 */
using System;
using ElroTra.Mobile.Client.Code;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WhatsNewPage : BasePage<WhatsNewPageViewModel>
    {
        public override WhatsNewPageViewModel ViewModel
        {
            get
            {
                // The "as" cast yields null when no context is set or it holds another type.
                return BindingContext as WhatsNewPageViewModel;
            }
            set
            {
                BindingContext = value;
            }
        }
        public WhatsNewPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Because the error is only logged, the page is still constructed even when its
                // layout failed to load.
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex, false, "");
            }
        }
    }
}
