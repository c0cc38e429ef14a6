/*
 * Hosts four list tabs (comments, milestones, news, videos) whose view models the constructor
 * hands to the page view model, along with a command that switches back to the videos tab. The
 * constructor also sets the tab colours and, on Android, places the tab bar at the bottom. Each
 * time the page appears it refreshes the iOS selected-tab colour, schedules a delayed
 * subscriber-count refresh and records a load event. Switching tabs reloads the newly selected
 * tab. Dispose detaches the handlers and disposes the tab pages.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChannelHomePage : BaseTabbedPage, IDisposable
    {
        #region Properties

        public ChannelHomePageViewModel ViewModel
        {
            // Returns null if the BindingContext is not a ChannelHomePageViewModel, so the
            // ViewModel assignments in the constructor would throw and only be logged.
            get => BindingContext as ChannelHomePageViewModel;
            set => BindingContext = value;
        }

        #endregion Properties

        #region Constructor

        public ChannelHomePage()
        {
            try
            {
                InitializeComponent();

                this.Appearing += ChannelHomePage_Appearing;
                this.Disappearing += ChannelHomePage_Disappearing;
                this.CurrentPageChanged += ChannelHomePage_CurrentPageChanged;

                // Runs after InitializeComponent because the tab page fields exist only once it
                // has run.
                ViewModel.ViewModelForCommentsList = CommentsListTabPage.ViewModel;
                ViewModel.ViewModelForMilestonesList = MilestonesListTabPage.ViewModel;
                ViewModel.ViewModelForNewsList = NewsListTabPage.ViewModel;
                ViewModel.ViewModelForVideosList = VideosListTabPage.ViewModel;
                ViewModel.ResetTabIndexCommand = new Command(ResetTabIndex);

                // The unselected colour is applied only when the application resource exists and
                // is not null; a value that is not a Color makes the cast throw, and the catch
                // logs it.
                if (Xamarin.Forms.Application.Current.Resources.TryGetValue("TextColorLight_ApplicationBackgroundColor", out var unselectedTabColor) && unselectedTabColor != null)
                    this.UnselectedTabColor = (Color)unselectedTabColor;

                this.SelectedTabColor = Color.FromHex("#C32729");

                if (Device.RuntimePlatform == Device.Android)
                    this.On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

                // Must come after the default assignment above so that iOS dark mode overrides it.
                if (Device.RuntimePlatform == Device.iOS && ApplicationSettings.IsInDarkMode)
                    this.SelectedTabColor = Color.FromHex("#FFFFFF");
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        #endregion Constructor

        #region Private Methods

        private async void ChannelHomePage_Appearing(object sender, EventArgs e)
        {
            try
            {
                // Checks dark mode again on every appearance, so a change made since construction
                // still reaches the tab colour.
                if (Device.RuntimePlatform == Device.iOS)
                    this.SelectedTabColor = await DependencyService.Get<IDarkModeDetector>().IsInDarkMode() ? Color.FromHex("#FFFFFF") : Color.FromHex("#C32729");


                // The task is fire-and-forget: after one second the refresh is posted to the main
                // thread, and exceptions inside it do not reach this catch.
                _ = Task.Run(async () =>
                  {
                      await Task.Delay(1000);
                      MainThread.BeginInvokeOnMainThread(() => { DataRefresher.Instance.LiveSubscriberCountRefresh(false); });
                  });

                EventTracker.TrackEvent(MobileActionTypes.Channel_Home_Load);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private async void ChannelHomePage_CurrentPageChanged(object sender, EventArgs e)
        {
            try
            {
                // The checks are separate ifs, but the current page can be only one tab, so at
                // most one LoadViewModel(true) call runs per change.
                if (this.CurrentPage == CommentsListTabPage)
                    await CommentsListTabPage.ViewModel.LoadViewModel(true);
                if (this.CurrentPage == MilestonesListTabPage)
                    await MilestonesListTabPage.ViewModel.LoadViewModel(true);
                if (this.CurrentPage == NewsListTabPage)
                    await NewsListTabPage.ViewModel.LoadViewModel(true);
                if (this.CurrentPage == VideosListTabPage)
                    await VideosListTabPage.ViewModel.LoadViewModel(true);
            }
            catch (Exception ex)
            {
                // Failures here are logged as fatal, unlike in the other handlers.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, isFatal: true);
            }
        }

        #endregion Private Methods

        #region Public and Private Methods

        private void ChannelHomePage_Disappearing(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Detaches the Appearing and CurrentPageChanged handlers, then disposes each tab page
        /// before the base page.
        /// </summary>
        public void Dispose()
        {
            this.Appearing -= ChannelHomePage_Appearing;
            this.CurrentPageChanged -= ChannelHomePage_CurrentPageChanged;

            VideosListTabPage.Dispose();
            CommentsListTabPage.Dispose();
            NewsListTabPage.Dispose();
            MilestonesListTabPage.Dispose();

            base.Dispose();
        }

        private void ResetTabIndex()
        {
            try
            {
                // The command is null while the switch runs, and the finally block installs a
                // fresh one even when the switch throws.
                ViewModel.ResetTabIndexCommand = null;

                // Setting CurrentPage raises CurrentPageChanged, which reloads the videos tab, so
                // the guard avoids that when it is already showing.
                if (ChannelHome.CurrentPage != VideosListTabPage)
                    ChannelHome.CurrentPage = VideosListTabPage;

            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                ViewModel.ResetTabIndexCommand = new Command(ResetTabIndex);
            }
        }

        #endregion
    }
}
