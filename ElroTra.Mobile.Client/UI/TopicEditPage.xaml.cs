/*
 * Code-behind for a XAML page that exposes its BindingContext as its typed view model.
 */
using ElroTra.Mobile.Client.Code;
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicEditPage : BasePage<TopicEditPageViewModel>
    {
        public override TopicEditPageViewModel ViewModel { 
            // The as cast yields null when BindingContext holds any other type.
            get { return BindingContext as TopicEditPageViewModel; }
            set { BindingContext = value; }
        }

		public TopicEditPage ()
		{
			// A failure while loading the XAML is logged, not rethrown, so the page is still
			// constructed.
			try
			{
				InitializeComponent();
			}
			catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
		}
    }
}
