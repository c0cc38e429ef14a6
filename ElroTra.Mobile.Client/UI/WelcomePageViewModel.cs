/*
 * Backs the welcome page with one bindable command that sends the user to the login page.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class WelcomePageViewModel : BasePageViewModel
    {
        public static readonly BindableProperty GoCommandProperty = BindableProperty.Create("GoCommand", typeof(ICommand), typeof(WelcomePageViewModel), null, BindingMode.OneWay);
        public ICommand GoCommand
        {
            get { return (ICommand)GetValue(GoCommandProperty); }
            set { SetValue(GoCommandProperty, value); }
        }

        public WelcomePageViewModel() : base()
        {
            GoCommand = new Command(Go);
        }

        private void Go()
        {
            try
            {
                // Setting the command to null leaves the bound control with no command during
                // navigation, so a repeated tap has nothing to run. The finally block then assigns
                // a fresh command, even when navigation throws and the error is only logged.
                GoCommand = null;
                NavigationHelper.NavigateToLoginPage();
            }
            catch (Exception ex) { Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex); }
            finally { GoCommand = new Command(Go); }
        }
    }
}
