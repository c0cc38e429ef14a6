/*
 * A Xamarin.Forms page that keeps its view model in BindingContext and builds its compiled XAML on
 * construction.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TagListEditPage : BasePage<TagListEditPageViewModel>
    {
        public override TagListEditPageViewModel ViewModel
        {
            // Returns null when BindingContext is empty or holds another type.
            get => BindingContext as TagListEditPageViewModel;

            set => BindingContext = value;
        }

        public TagListEditPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                // The error is only logged, so the page still gets built, possibly with its XAML
                // controls unset.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
        }
    }
}
