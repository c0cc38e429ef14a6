/*
 * Code-behind for a XAML page that keeps its view model in the Xamarin.Forms BindingContext and
 * logs, rather than rethrows, any exception raised while loading the XAML.
 */
using ElroTra.Mobile.Client.Code;
using System;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CannedResponseEditPage : BasePage<CannedResponseEditPageViewModel>
	{
        public override CannedResponseEditPageViewModel ViewModel
        {
            get
            {
                // Returns null when BindingContext is unset or holds an object of another type.
                return BindingContext as CannedResponseEditPageViewModel;
            }
            set
            {
                BindingContext = value;
            }
        }

        public CannedResponseEditPage()
		{
			try
			{
				InitializeComponent();
			}

			catch (Exception ex)
			{
				// The page is still constructed after a load failure, so its controls may be
				// missing.
				Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
			}
		}
	}
}
