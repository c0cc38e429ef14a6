/*
 * Xamarin.Forms page that keeps its view model in BindingContext and logs XAML loading failures
 * instead of throwing them.
 */
using System;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : BasePage<FeedbackPageViewModel>
    {


        public override FeedbackPageViewModel ViewModel
        {
            // The as cast yields null when BindingContext is unset or holds another type.
            get { return BindingContext as FeedbackPageViewModel; }
            set { BindingContext = value; }
        }

        public FeedbackPage()
        {

            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Swallowing the error lets construction finish, so the page may lack its
                // XAML-defined content.
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
