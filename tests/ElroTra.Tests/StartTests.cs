/*
 * Drives the app from launch through an AppSession: a first launch shows the welcome tour and then
 * the login page, signing in lists the account's channels from the stub server's store, and
 * switching connectivity off and on shows and then hides the title bar's offline icon. All UI
 * reads and actions run inside app.Run, and app.Idle is called between a change and the read that
 * depends on it.
 */
using System.Linq;
using Android.Net;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI;
using Xamarin.Forms;
using Xunit;

namespace ElroTra.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchShowsTheWelcomeTourAndThenTheLoginScreen()
        {
            using var app = AppSession.Start();
            app.Run(() => app.Page<WelcomePage>());

            app.FinishWelcomeTour();

            app.Run(() => app.Page<LoginPage>());
        }

        [Fact]
        public void SigningInReachesTheChannelListWithTheAccountsChannels()
        {
            using var app = AppSession.Start().FinishWelcomeTour();

            app.SignIn();

            var email = app.Server.Store.Accounts.First().Email;
            // The expected channels are those owned by the first account's email, sorted by title,
            // so the channel list must be in alphabetical order.
            var expected = app.Server.Store.Channels.Where(c => c.Owner == email).Select(c => c.Title).OrderBy(t => t).ToList();
            app.Run(() => Assert.Equal(expected, app.Page<ChannelsListPage>().ViewModel.Items.Select(c => c.Title)));
        }

        [Fact]
        public void WithoutANetworkTheTitleBarShowsTheOfflineIconUntilItComesBack()
        {
            using var app = AppSession.OnChannelHome();

            app.Run(() => ConnectivityManager.SetConnected(false));
            app.Idle();
            // The offline state is read before reconnecting, because the same icon is checked
            // again once the network returns.
            var offline = app.Run(() => OfflineIcon().IsVisible);
            app.Run(() => ConnectivityManager.SetConnected(true));
            app.Idle();

            Assert.True(offline);
            Assert.False(app.Run(() => OfflineIcon().IsVisible));
        }

        /// <summary>
        /// Finds the icon by its image file name; Single throws if the title view has none or more
        /// than one.
        /// </summary>
        static Image OfflineIcon() =>
            NavigationHelper.CurrentNavigationPage.TitleView.Descendants().OfType<Image>().Single(i => (i.Source as FileImageSource)?.File == "NoNetworkWhite");
    }
}
