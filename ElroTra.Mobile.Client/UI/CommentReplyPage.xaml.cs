/*
 * Page whose view model lives in its binding context; the constructor loads the compiled XAML and
 * logs any load exception instead of throwing it.
 */
using System;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentReplyPage : BasePage<CommentReplyPageViewModel>
    {
        /// <summary>
        /// A binding context of another type makes this getter return null rather than throw.
        /// </summary>
        public override CommentReplyPageViewModel ViewModel { get { return BindingContext as CommentReplyPageViewModel; } set { BindingContext = value; } }

        public CommentReplyPage()
        {
            try
            {
				InitializeComponent();
			}
			catch(Exception ex)
			{
				Logger.LogError(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
			}
		}

    }
}
