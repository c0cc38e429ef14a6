/*
 * A popup page that shows a replaceable view inside its XAML-defined MainContent and uses a
 * PopupViewModel as its binding context.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup : BasePopupPage
    {
        public Xamarin.Forms.View PopupContent
        {
            get => MainContent.Content;
            set => MainContent.Content = value;
        }

        public PopupViewModel ViewModel
        {
            // The as-cast yields null when the binding context is unset or of another type.
            get => BindingContext as PopupViewModel;
            set => BindingContext = value;
        }

        public Popup()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown, so the page is still constructed if
                // its XAML fails to load.
                Code.Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
