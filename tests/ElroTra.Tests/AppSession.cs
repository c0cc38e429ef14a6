using System;
using System.IO;
using System.Linq;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Droid;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Services;
using ElroTra.Stubs.Server;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// Xamarin.Forms' application, DependencyService, the device folder and the phone's network are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElroTra.Tests
{
    /// <summary>
    /// The app as Android starts it: MainActivity.OnCreate on the headless platform, on a fresh device folder, with
    /// the phone's network at a server stand-in of its own on a free loopback port.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public ServerHost Server { get; } = ServerHost.Start("http://127.0.0.1:0");

        public MainActivity Activity { get; } = new MainActivity();

        AppSession(string deviceFolder)
        {
            Environment.SetEnvironmentVariable("ELROTRA_NETWORK", Server.Url);
            Environment.SetEnvironmentVariable("ELROTRA_DEVICE_DIR", deviceFolder ?? Directory.CreateTempSubdirectory("elrotra-device-").FullName);
            // DependencyService reads the head's [assembly: Dependency] list at its first use, which another test may have
            // made before the head was loaded; other tests also register their own network.
            DependencyService.Register<IHttpClientHandlerFactory, AndroidHttpClientHandlerFactory>();
            DependencyService.Register<IAuthenticatorFactory, AndroidAuthenticatorFactory>();
            DependencyService.Register<IDeviceProperties, AndroidDeviceProperties>();
            DependencyService.Register<IDarkModeDetector, AndroidDarkModeDetector>();
            DependencyService.Register<ISavePhoto, AndroidSavePhoto>();
            Activity.PerformCreate(null);
            Idle();
        }

        /// <summary>
        /// A fresh install, started: the welcome tour is on screen; or, given the device folder an earlier start left, the
        /// app started again on it.
        /// </summary>
        public static AppSession Start(string deviceFolder = null) => new AppSession(deviceFolder);

        /// <summary>
        /// Signed in with the seeded account and on the home of its channel <paramref name="channelTitle"/>.
        /// </summary>
        public static AppSession OnChannelHome(string channelTitle = "Kitchen Lab") => Start().FinishWelcomeTour().SignIn().OpenChannel(channelTitle);

        /// <summary>
        /// Swipes to the tour's last page and taps it.
        /// </summary>
        public AppSession FinishWelcomeTour()
        {
            Run(() =>
            {
                var tour = (WelcomePage)Application.Current.MainPage;
                tour.CurrentPage = tour.Children.Last();
                ((Button)((Layout<View>)((ContentPage)tour.CurrentPage).Content).Children.Last()).SendClicked();
            });
            Idle();
            return this;
        }

        public AppSession SignIn()
        {
            Run(() => Page<LoginPage>().ViewModel.LoginCommand.Execute(null));
            Idle();
            return this;
        }

        public AppSession OpenChannel(string title)
        {
            Run(() =>
            {
                var list = Page<ChannelsListPage>().ViewModel;
                list.ItemSelectedCommand.Execute(list.Items.Single(c => c.Title == title));
            });
            Settle();
            return this;
        }

        /// <summary>
        /// The page of that type on screen under any popup: the main page or a current page of its navigation and tabs.
        /// </summary>
        public T Page<T>() where T : Page
        {
            for (var page = Application.Current.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                if (page is T found)
                {
                    return found;
                }
            }
            throw new Xunit.Sdk.XunitException(typeof(T).Name + " is not on screen but " + Activity.CurrentPage);
        }

        public PopupPageOnTop Popup => new PopupPageOnTop();

        public void Run(Action action) => MainLooper.Run(action);

        public T Run<T>(Func<T> func)
        {
            T result = default;
            MainLooper.Run(() => result = func());
            return result;
        }

        /// <summary>
        /// Waits until the app has settled: nothing queued on the main thread, no request in flight, twice, since work
        /// between a reply and the main thread (reading it, writing the store) runs on the thread pool unseen.
        /// </summary>
        public void Idle()
        {
            Assert.True(MainLooper.WaitIdle(TimeSpan.FromSeconds(30)), "the app did not settle");
            System.Threading.Thread.Sleep(300);
            Assert.True(MainLooper.WaitIdle(TimeSpan.FromSeconds(30)), "the app did not settle");
        }

        /// <summary>
        /// Idle, then idle again after a while: pages start some loads after a delay of their own (the channel home's tabs
        /// after a second).
        /// </summary>
        public void Settle()
        {
            Idle();
            System.Threading.Thread.Sleep(1500);
            Idle();
        }

        /// <summary>
        /// The app goes to the background, which writes its store out, and its activity is destroyed before the server
        /// stops; the phone's browser
        /// forgets the Google account chosen in it.
        /// </summary>
        public void Dispose()
        {
            Activity.PerformPause();
            Activity.PerformDestroy();
            MainLooper.WaitIdle(TimeSpan.FromSeconds(30));
            Run(() => PopupNavigation.Instance.PopAllAsync());
            Server.Dispose();
            Xamarin.Essentials.Browser.Account = null;
        }

        public class PopupPageOnTop
        {
            public Rg.Plugins.Popup.Pages.PopupPage Page => PopupNavigation.Instance.PopupStack.LastOrDefault();
        }
    }
}
