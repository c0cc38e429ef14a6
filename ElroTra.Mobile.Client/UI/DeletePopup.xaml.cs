/*
 * Popup page whose typed ViewModel property reads and writes the page's BindingContext, and whose
 * constructor loads the XAML layout, logging any load failure instead of throwing it.
 */
using System;
using System.Reflection;
using Rg.Plugins.Popup.Pages;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeletePopup : BasePopupPage
    {
        public DeletePopupViewModel ViewModel
        {
            get
            {
                // Returns null when no context is set or it holds another type.
                return this.BindingContext as DeletePopupViewModel;
            }
            set
            {
                this.BindingContext = value;
            }
        }

        public DeletePopup()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so the popup is still constructed.
                var decType = MethodBase.GetCurrentMethod()?.DeclaringType;
                if (decType != null) { Logger.LogError(decType?.FullName, MethodBase.GetCurrentMethod().Name, ex); }
            }
        }		
	}
}
