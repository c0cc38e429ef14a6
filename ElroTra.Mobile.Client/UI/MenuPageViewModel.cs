/*
 * Exposes one bindable command that takes a menu key string and navigates to the matching page,
 * awaiting most of the navigation helpers. The command unbinds itself during navigation and is
 * rebuilt in finally; any exception is logged.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Routes the key of the tapped menu item to its page; "SignOut" clears the user first.
    /// </summary>
    public class MenuPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Bindable, so replacing the command at runtime notifies the menu's binding.
        /// </summary>
        public static readonly BindableProperty MenuItemTappedCommandProperty = BindableProperty.Create(nameof(MenuItemTappedCommand), typeof(ICommand), typeof(MenuPageViewModel));
        public ICommand MenuItemTappedCommand
        {
            get { return (ICommand)GetValue(MenuItemTappedCommandProperty); }
            set { SetValue(MenuItemTappedCommandProperty, value); }
        }

        public MenuPageViewModel()
        {
            MenuItemTappedCommand = new Command<string>(MenuItemTapped);
        }

        /// <summary>
        /// As an async void method it gives callers no task, so errors have to be handled here, as
        /// the catch does.
        /// </summary>
        private async void MenuItemTapped(string key)
        {
            try
            {
                // Unbound while navigating so a second tap does nothing until this one returns.
                MenuItemTappedCommand = null;
                // Keys must match exactly, case included. An unknown or null key matches no case
                // and does nothing, though the command is still rebuilt.
                switch (key)
                {
                    case "Channels":
                        NavigationHelper.NavigateToChannelsListPage();
                        break;
                    case "TagExplorer":
                        await NavigationHelper.NavigateToTagExplorerPage();
                        break;
                    case "TopicPlanner":
                        await NavigationHelper.NavigateToTopicsListPage();
                        break;
                    case "CannedResponses":
                        await NavigationHelper.NavigateToCannedResponsesListPage();
                        break;
                    case "TagLists":
                        await NavigationHelper.NavigateToTagListsListPage();
                        break;
                    case "Community":
                        // Both web cases use the same web view page helper, each passing a title
                        // and a fixed address.
                        await NavigationHelper.NavigateToWebViewPage("Community", "https://www.elrotra.example/community");
                        break;
                    case "OurChannel":
                        await NavigationHelper.NavigateToWebViewPage("Our Channel", "https://www.elrotra.example/channel");
                        break;
                    case "Feedback":
                        await NavigationHelper.NavigateToFeedbackPage();
                        break;
                    case "Upgrade":
                        await NavigationHelper.NavigateToUpgradePage();
                        break;
                    case "SignOut":
                        // Clearing the user is awaited before the login page is shown.
                        await App.Instance.ChangeContextUser(null);
                        NavigationHelper.NavigateToLoginPage();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Rebuilt after every key, known or unknown, and after an error.
                MenuItemTappedCommand = new Command<string>(MenuItemTapped);
            }
        }
    }
}
