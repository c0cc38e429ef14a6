// Stands in for the phone: Android starts the app's MainActivity, the user touches the screen (commands read from
// standard input) and the screen is printed as text once the app has settled after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Net;
using ElroTra.Mobile.Client.Droid;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace ElroTra.Device
{
    public static class Program
    {
        static bool sleeping;

        public static void Main()
        {
            var activity = new MainActivity();
            activity.PerformCreate(null);
            // A popup's text is printed as it opens, as a short message may close before the screen is printed.
            Application.Current.PageAppearing += (sender, page) =>
            {
                if (page is PopupPage popup)
                {
                    Console.WriteLine("-- message -- " + new Screen(popup).Text.Trim());
                }
            };
            Settle();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                var space = line.IndexOf(' ');
                var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
                var argument = space < 0 ? "" : line.Substring(space + 1).Trim();
                try
                {
                    if (!Run(activity, command, argument))
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + ex.Message);
                }
                Settle();
            }
            // Leaving the app sends it to the background first, as Android does before it ends the process.
            if (!sleeping)
            {
                activity.PerformPause();
                MainLooper.WaitIdle(TimeSpan.FromSeconds(10));
            }
        }

        static bool Run(MainActivity activity, string command, string argument)
        {
            switch (command)
            {
                case "screen":
                    break;
                case "tap":
                case "hold":
                    MainLooper.Run(() => new Screen().Touch(argument, command == "hold")());
                    break;
                case "type":
                    MainLooper.Run(() => new Screen().Type(argument));
                    break;
                case "swipe":
                    MainLooper.Run(() => Swipe(argument == "right" ? -1 : 1));
                    break;
                case "refresh":
                    MainLooper.Run(Refresh);
                    break;
                case "network":
                    MainLooper.Run(() => ConnectivityManager.SetConnected(argument == "on"));
                    break;
                case "back":
                    MainLooper.Run(activity.OnBackPressed);
                    break;
                case "sleep":
                    sleeping = true;
                    activity.PerformPause();
                    break;
                case "resume":
                    sleeping = false;
                    activity.PerformResume();
                    break;
                case "account":
                    Xamarin.Essentials.Browser.Account = argument;
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture)));
                    break;
                case "quit":
                    return false;
                default:
                    throw new InvalidOperationException("commands: screen, tap TEXT, hold TEXT, type FIELD TEXT, swipe [right], refresh, network off|on, back, sleep, resume, account EMAIL, wait SECONDS, quit");
            }
            return true;
        }

        /// <summary>
        /// A swipe turns the carousel on screen one page on (to the left) or back (to the right).
        /// </summary>
        static void Swipe(int step)
        {
            var carousel = Screen.Pages().OfType<CarouselPage>().LastOrDefault() ?? throw new InvalidOperationException("nothing to swipe");
            var index = carousel.Children.IndexOf(carousel.CurrentPage) + step;
            if (index >= 0 && index < carousel.Children.Count)
            {
                carousel.CurrentPage = carousel.Children[index];
            }
        }

        /// <summary>
        /// Pulls the list on screen down: its RefreshView refreshes, which runs the page's refresh command.
        /// </summary>
        static void Refresh()
        {
            var page = Screen.Pages().LastOrDefault();
            var list = page?.Descendants().OfType<RefreshView>().FirstOrDefault(v => v.IsVisible) ?? throw new InvalidOperationException("nothing to refresh");
            ((IElementController)list).SetValueFromRenderer(RefreshView.IsRefreshingProperty, true);
        }

        /// <summary>
        /// Waits for the main thread, timers and network to go quiet, and looks again a second later for work the app
        /// began on the thread pool; the screen is printed once two looks agree.
        /// </summary>
        static void Settle()
        {
            string shown = null;
            for (int look = 0; look < 10; look++)
            {
                MainLooper.WaitIdle(TimeSpan.FromSeconds(30));
                string text = null;
                MainLooper.Run(() => text = new Screen().Text);
                if (text == shown)
                {
                    break;
                }
                shown = text;
                Thread.Sleep(1000);
            }
            Console.Write(shown);
        }
    }
}
