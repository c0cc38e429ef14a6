using System;
using System.IO;
using System.Linq;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Droid;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Services;
using ElroTra.Stubs.Server;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// The app as Android starts it: MainActivity.OnCreate on the headless platform, on a fresh
    /// device folder, with the phone's network at the server stand-in. Not run beside other tests,
    /// since Xamarin.Forms' application and DependencyService are process-wide.
    /// </summary>
    [CollectionDefinition(nameof(StartTests), DisableParallelization = true)]
    [Collection(nameof(StartTests))]
    public class StartTests : IDisposable
    {
        readonly ServerHost _server = ServerHost.Start("http://127.0.0.1:0");
        readonly MainActivity _activity = new MainActivity();

        public StartTests()
        {
            Environment.SetEnvironmentVariable("ELROTRA_NETWORK", _server.Url);
            Environment.SetEnvironmentVariable("ELROTRA_DEVICE_DIR", Directory.CreateTempSubdirectory("elrotra-device-").FullName);
            // DependencyService reads the head's [assembly: Dependency] list at its first use, which another test may have
            // made before the head was loaded; other tests also register their own network.
            DependencyService.Register<IHttpClientHandlerFactory, AndroidHttpClientHandlerFactory>();
            DependencyService.Register<IAuthenticatorFactory, AndroidAuthenticatorFactory>();
            DependencyService.Register<IDeviceProperties, AndroidDeviceProperties>();
            DependencyService.Register<IDarkModeDetector, AndroidDarkModeDetector>();
            _activity.PerformCreate(null);
            MainLooper.WaitIdle(TimeSpan.FromSeconds(30));
        }

        [Fact]
        public void FirstLaunchShowsTheWelcomeTourAndThenTheLoginScreen()
        {
            MainLooper.Run(() => Assert.IsType<WelcomePage>(Application.Current.MainPage));

            FinishWelcomeTour();

            MainLooper.Run(() => Assert.IsType<LoginPage>(Application.Current.MainPage));
        }

        [Fact]
        public void SigningInReachesTheChannelListWithTheAccountsChannels()
        {
            FinishWelcomeTour();

            MainLooper.Run(() => ((LoginPage)Application.Current.MainPage).ViewModel.LoginCommand.Execute(null));
            MainLooper.WaitIdle(TimeSpan.FromSeconds(30));

            var email = _server.Store.Accounts.First().Email;
            var expected = _server.Store.Channels.Where(c => c.Owner == email).Select(c => c.Title).OrderBy(t => t).ToList();
            MainLooper.Run(() =>
            {
                var page = Assert.IsType<ChannelsListPage>(((NavigationPage)Application.Current.MainPage).CurrentPage);
                Assert.Equal(expected, page.ViewModel.Items.Select(c => c.Title));
            });
        }

        /// <summary>
        /// Swipes to the tour's last page and taps it.
        /// </summary>
        void FinishWelcomeTour()
        {
            MainLooper.Run(() =>
            {
                var tour = (WelcomePage)Application.Current.MainPage;
                tour.CurrentPage = tour.Children.Last();
                ((Button)((Layout<View>)((ContentPage)tour.CurrentPage).Content).Children.Last()).SendClicked();
            });
            MainLooper.WaitIdle(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// The app goes to the background, which writes its store out, before the server stops.
        /// </summary>
        public void Dispose()
        {
            _activity.PerformPause();
            MainLooper.WaitIdle(TimeSpan.FromSeconds(30));
            _server.Dispose();
        }
    }
}
