/*
 * Builds a page title view that shows a title label and an optional icon, and exposes a bindable
 * command that opens the upgrade page. The constructor sets the label text and assigns the
 * command. Running the command clears the bindable command, navigates on the main thread and logs
 * any failure. It then assigns a fresh command, so a binding sees no command while navigation is
 * running.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelAndActivityIndicatorTitleView : ContentView
    {
        #region BindableProperty


        public static readonly BindableProperty ShowUpgradeCommandProperty = BindableProperty.Create(
            nameof(ShowUpgradeCommand),
            typeof(ICommand),
            typeof(LabelAndActivityIndicatorTitleView),
            null
            );
        public ICommand ShowUpgradeCommand
        {
            get { return (ICommand)GetValue(ShowUpgradeCommandProperty); }
            set { SetValue(ShowUpgradeCommandProperty, value); }
        }
        #endregion


        public LabelAndActivityIndicatorTitleView(string title)
        {
            InitializeComponent();
            TitleLabel.Text = title;

            ShowUpgradeCommand = new Command(ShowUpgrade);
        }

        public string Title
        {
            get { return TitleLabel.Text; }
            set { TitleLabel.Text = value; }
        }

        public void ShowIcon(bool show)
        {
            IconImage.IsVisible = show;
        }

        private async void ShowUpgrade()
        {
            // Clearing the command first leaves a binding with nothing to execute until the
            // finally block assigns a new one.
            ShowUpgradeCommand = null;

            await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToUpgradePage();
                }
                catch (Exception ex)
                {
                    string className = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName;
                    string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
                    Logger.LogError(className, methodName, ex, true);
                }
                finally
                {
                    // Because this runs in finally, a navigation that throws still leaves a
                    // working command.
                    ShowUpgradeCommand = new Command(ShowUpgrade);
                }
            });



        }
    }
}
