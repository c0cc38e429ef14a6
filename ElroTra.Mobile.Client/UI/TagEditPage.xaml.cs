/*
 * Code-behind for the tag edit page, which builds the XAML-defined view and exposes its binding
 * context as a typed TagEditPageViewModel.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ElroTra.Mobile.Client.Code;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagEditPage : BasePage<TagEditPageViewModel>
    {
        #region Init

        public TagEditPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // A failure while building the view is logged rather than rethrown, so the page
                // object is still created.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false);
            }
        }

        #endregion

        #region Properties

        public override TagEditPageViewModel ViewModel 
        { 
            // Returns null when the binding context is unset or is of another type.
            get { return BindingContext as TagEditPageViewModel; } 
            set { BindingContext = value; } 
        }

        #endregion
    }
}
