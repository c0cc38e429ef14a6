using System.Linq;
using ElroTra.Mobile.Client.UI;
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
            var expected = app.Server.Store.Channels.Where(c => c.Owner == email).Select(c => c.Title).OrderBy(t => t).ToList();
            app.Run(() => Assert.Equal(expected, app.Page<ChannelsListPage>().ViewModel.Items.Select(c => c.Title)));
        }
    }
}
