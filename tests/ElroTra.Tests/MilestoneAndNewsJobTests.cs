/*
 * Drives the Milestones and News tabs of a channel home through a full AppSession and checks the
 * app against the test server's store: lists and their order, filters, sharing, saving a
 * certificate, the in-app browser, error-log uploads and a token the server rejects. Each test
 * starts signed in on a channel home, switches tab with OpenTab, runs view-model commands on the
 * main thread through app.Run, and waits with Idle or Settle before checking. Work the app
 * finishes in the background is polled with Eventually under a lock on the server store. Share
 * output is captured from the console by ConsoleOutput.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// The Milestones and News tabs of the channel home (jobs J40-J47), and the background calls they rest on.
    /// </summary>
    public class MilestoneAndNewsJobTests
    {
        [Fact]
        public void MilestonesTabListsReachedMilestonesNewestFirstAndTheNextOfEachCount()
        {
            using var app = AppSession.OnChannelHome();

            // OpenTab settles before returning, because the tab starts its load after a delay.
            var list = OpenTab<MilestonesListPage>(app).ViewModel;

            var channel = app.Server.Store.Channels.Single(c => c.Title == "Kitchen Lab");
            // This list holds both the reached milestones, with ToGoValue 0, and the upcoming
            // ones, with ToGoValue above 0.
            var expected = app.Server.Store.MilestonesOf(channel);
            // View-model collections are read on the main thread, where the app changes them.
            app.Run(() =>
            {
                // Reached milestones must match the list item for item and in the same order.
                Assert.Equal(expected.Where(m => m.ToGoValue == 0).Select(m => (m.MilestoneType, m.MilestoneValue)), list.Items.Select(m => (m.MilestoneType, m.MilestoneValue)));
                var upcoming = new[] { list.UpcomingUploadsMilestone, list.UpcomingSubscribersMilestone, list.UpcomingViewsMilestone };
                // Assert.Equal compares in order, so the server's upcoming milestones must come as
                // uploads, subscribers, views, the order of this array.
                Assert.Equal(expected.Where(m => m.ToGoValue > 0).Select(m => (m.MilestoneType, m.MilestoneValue, m.ToGoValue)), upcoming.Select(m => (m.MilestoneType, m.MilestoneValue, m.ToGoValue)));
            });
        }

        [Fact]
        public void FilteringOutViewsMilestonesHidesThemAndKeepsTheChoice()
        {
            using var app = AppSession.OnChannelHome();
            var list = OpenTab<MilestonesListPage>(app).ViewModel;
            app.Run(() => list.ShowFilterCommand.Execute(null));
            // Idle lets the filter popup appear before its switch is looked up.
            app.Idle();

            app.Run(() => SwitchBeside(app.Popup.Page, "Views Milestones").IsToggled = false);
            // The popup's first button applies the filter and closes it.
            app.Run(() => ((Popup)app.Popup.Page).ViewModel.PopupButton1TapCommand.Execute(null));
            app.Idle();

            // With views hidden, the seeded channel's list holds a single Subscribers entry.
            app.Run(() => Assert.Equal(new[] { ChannelMilestoneTypes.Subscribers }, list.Items.Select(m => m.MilestoneType)));
            Assert.Equal("Showing: Subs & Uploads", ApplicationSettings.ContextChannelSettings.MilestonesFilterDescription);
            // The setting reaches the local settings in the background, so it is polled; Result
            // blocks on the read inside the store lock.
            Eventually(app, () => !SettingsService.GetLocalAsync().Result.Milestones_ShowViews);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SharingAMilestoneSendsItsSharingLink(bool fromCertificatePage)
        {
            using var app = AppSession.OnChannelHome();
            var list = OpenTab<MilestonesListPage>(app).ViewModel;
            var milestone = app.Run(() => list.Items.First());
            // One run opens the certificate page from the item; the other opens the item's context
            // menu, which sets list.ContextMenuItem for the share command below.
            app.Run(() => (fromCertificatePage ? list.ItemSelectedCommand : list.ContextMenuCommand).Execute(milestone));
            app.Idle();

            // The same item is passed on both paths; only the command that shares it differs.
            var output = ConsoleOutput(app, () => (fromCertificatePage ? app.Page<MilestonePage>().ViewModel.ShareCommand : list.ShareCommand).Execute(list.ContextMenuItem));

            // A share prints the title and the sharing URL after "[share] ".
            Assert.Contains("[share] " + milestone.Title + " " + milestone.SharingUrl, output);
            // Sharing leaves no popup open, context menu included.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            // The share is recorded on the server as a mobile action with the Limited license
            // type.
            Eventually(app, () => app.Server.Store.MobileActions.Any(a => a.ActionType == (int)MobileActionTypes.Milestones_Milestone_ShareUrl && a.MobileLicenseType == (int)MobileLicenseTypes.Limited));
        }

        [Fact]
        public void SavingAMilestoneCertificatePutsItInPhotos()
        {
            using var app = AppSession.OnChannelHome();
            var list = OpenTab<MilestonesListPage>(app).ViewModel;
            var milestone = app.Run(() => list.Items.First());
            app.Run(() => list.ItemSelectedCommand.Execute(milestone));
            app.Idle();

            app.Run(() => app.Page<MilestonePage>().ViewModel.SaveCommand.Execute(null));
            app.Idle();

            // The name uses the value with digit grouping (N0), so under an English culture a 1000
            // Subscribers milestone would be "1,000 Subscribers Milestone.png" in the Pictures
            // folder of the device folder.
            var file = Path.Combine(Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR"), "Pictures", milestone.MilestoneValue.ToString("N0") + " " + milestone.MilestoneType + " Milestone.png");
            // Only the first two bytes of the saved file are checked.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(file).Take(2));
            app.Run(() => Assert.Equal("Saved to your Photos Library!", ((MessageView)((Popup)app.Popup.Page).PopupContent).Message));
        }

        [Fact]
        public async Task NewsTabListsTheArticlesNewestFirst()
        {
            using var app = AppSession.OnChannelHome();

            var news = OpenTab<NewsListPage>(app).ViewModel;

            // Expected order is newest DatePublished first.
            var expected = app.Server.Store.IndustryNews.OrderByDescending(n => n.DatePublished).Select(n => n.Title).ToList();
            app.Run(() => Assert.Equal(expected, news.Items.Select(n => n.Title)));
            // The same titles in the same order are also kept in the local store, read back with a
            // limit of 50.
            Assert.Equal(expected, (await NewsService.GetLocalAsync(50)).Select(n => n.Title));
        }

        [Fact]
        public void TurningOffANewsSourceHidesItsArticles()
        {
            using var app = AppSession.OnChannelHome();
            var news = OpenTab<NewsListPage>(app).ViewModel;
            app.Run(() => news.ShowFilterCommand.Execute(null));
            app.Idle();

            // The switch is found by the label text of its row.
            app.Run(() => SwitchBeside(app.Popup.Page, "TubeFilter").IsToggled = false);
            app.Run(() => ((Popup)app.Popup.Page).ViewModel.PopupButton1TapCommand.Execute(null));
            app.Idle();

            // Articles of every other source stay, still newest first.
            var expected = app.Server.Store.IndustryNews.Where(n => n.Source != NewsSourceTypes.TubeFilter).OrderByDescending(n => n.DatePublished).Select(n => n.Title);
            app.Run(() => Assert.Equal(expected, news.Items.Select(n => n.Title)));
            // The Video Ink is off from the start.
            Assert.Equal("Showing: 4 of 6 News Sources", ApplicationSettings.ContextChannelSettings.NewsFilterDescription);
        }

        [Fact]
        public void TappingAnArticleOpensItInTheInAppBrowser()
        {
            using var app = AppSession.OnChannelHome();
            var news = OpenTab<NewsListPage>(app).ViewModel;
            var article = app.Run(() => news.Items.First());

            app.Run(() => news.ItemSelectedCommand.Execute(article));
            app.Idle();

            var web = app.Run(() => app.Page<WebPage>());
            // The web view is given a URL source that points at the article.
            Assert.Equal(article.Url, ((UrlWebViewSource)web.ViewModel.MainWebView.Source).Url);
            Assert.False(web.ViewModel.IsBusy);
            // The navigation bar shows the article's source, not its title.
            Assert.Equal(article.NewsSourceTitle, NavigationHelper.CurrentNavigationPage.TitleView.Title);
            // Loading the page is recorded on the server with the article URL as its data.
            Eventually(app, () => app.Server.Store.MobileActions.Any(a => a.ActionType == (int)MobileActionTypes.MobileApplication_WebPage_Load && a.Data == article.Url));
        }

        [Fact]
        public void SharingANewsArticleSendsItsLink()
        {
            using var app = AppSession.OnChannelHome();
            var news = OpenTab<NewsListPage>(app).ViewModel;
            var article = app.Run(() => news.Items.First());
            app.Run(() => news.ContextMenuCommand.Execute(article));
            app.Idle();

            // From the context menu, a long press shares the item that ContextMenuCommand stored
            // in ContextMenuItem.
            var output = ConsoleOutput(app, () => news.ItemLongPressedCommand.Execute(news.ContextMenuItem));

            Assert.Contains("[share] " + article.Title + " " + article.Url, output);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        [Fact]
        public void PendingErrorLogsAreUploadedOnceAndThenMarkedUploaded()
        {
            using var app = AppSession.OnChannelHome();
            var errors = app.Server.Store.MobileErrors;

            MobileErrorsService.LogError("Tests", "First", "first failure");
            MobileErrorsService.UploadLogs();
            // Details are trimmed so the match ignores whitespace around the text.
            Eventually(app, () => errors.Any(e => e.Details.Trim() == "first failure"));
            app.Idle();
            // The sign-in message closed, the user opens the Topic Planner and comes back eleven times.
            app.Run(() => ((Popup)app.Popup.Page).ViewModel.PopupButton1TapCommand.Execute(null));
            // Eleven round trips visit more pages than the ten that the error is checked to name
            // below.
            for (var i = 0; i < 11; i++)
            {
                AccountAndMenuJobTests.Menu(app, "TopicPlanner");
                // Back returns from the Topic Planner to where the menu was opened.
                app.Run(() => app.Activity.OnBackPressed());
                app.Idle();
            }
            MobileErrorsService.LogError("Tests", "Second", "second failure");
            MobileErrorsService.UploadLogs();
            Eventually(app, () => errors.Any(e => e.Details.Trim() == "second failure"));

            // An entry left pending after the first upload would have gone again with the second.
            Assert.Single(errors, e => e.Details.Trim() == "first failure");
            // The error names the ten most recent pages.
            var recentPages = errors.Single(e => e.Details.Trim() == "second failure").RecentPages.Split(",,");
            // Entries are separated by ",,", so ten entries means the list was cut to the ten most
            // recent pages.
            Assert.Equal(10, recentPages.Length);
            // TrimEnd drops commas the split leaves at the end of an entry; every one of the ten
            // ends with the navigation to TopicsList.
            Assert.All(recentPages, p => Assert.EndsWith("|Navigate:TopicsList", p.TrimEnd(',')));
        }

        [Fact]
        public void AStaleUserTokenSendsTheAppBackToTheLoginPage()
        {
            using var app = AppSession.OnChannelHome();
            // A token the server does not know, as after the account's sign-in was revoked.
            ApplicationSettings.ContextUserToken = Guid.NewGuid();

            // Opening a tab makes the app call the server with the rejected token.
            OpenTab<NewsListPage>(app);

            // Page throws unless the login page is on screen, so this call is the check.
            app.Run(() => app.Page<LoginPage>());
            // Being sent back to login also clears the signed-in user.
            Assert.Null(ApplicationSettings.ContextUserId);
        }

        /// <summary>
        /// Makes the home's only child of type T its current page on the main thread, settles so
        /// the tab's delayed load completes, and returns that tab.
        /// </summary>
        static T OpenTab<T>(AppSession app) where T : Page
        {
            var tab = app.Run(() =>
            {
                var home = app.Page<ChannelHomePage>();
                return (T)(home.CurrentPage = home.Children.OfType<T>().Single());
            });
            app.Settle();
            return tab;
        }

        /// <summary>
        /// The switch in the row that the label names.
        /// </summary>
        static Switch SwitchBeside(Element root, string label)
        {
            // A breadth-first walk over the logical tree: the list grows while it is read, and the
            // loop reads rows.Count again on every pass, so each descendant is visited.
            var rows = new List<Element> { root };
            for (var i = 0; i < rows.Count; i++)
            {
                rows.AddRange(((IElementController)rows[i]).LogicalChildren);
            }
            // Only the direct children of a StackLayout count; Single fails unless exactly one
            // switch sits in rows whose label has that text.
            return rows.OfType<StackLayout>().Where(r => r.Children.OfType<Label>().Any(l => l.Text == label)).SelectMany(r => r.Children.OfType<Switch>()).Single();
        }

        /// <summary>
        /// What the app prints while the action runs on the main thread and settles: the stand-ins print what goes to the
        /// share sheet.
        /// </summary>
        static string ConsoleOutput(AppSession app, Action action)
        {
            // The current writer is kept so it can be put back.
            var console = Console.Out;
            var output = new StringWriter();
            // Synchronized because the app may print from threads other than the test thread.
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                app.Run(action);
                app.Idle();
            }
            finally
            {
                // Restored even when the action throws, so later output is not captured here.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// For what the app does in the background after a command returns (analytics, log uploads, saves).
        /// </summary>
        static void Eventually(AppSession app, Func<bool> condition) => Assert.True(SpinWait.SpinUntil(() =>
        {
            // Each check runs under a lock on the server store, so it does not read the store's
            // lists during an update made under the same lock; SpinUntil retries until true or 15
            // seconds pass, then the assertion fails.
            lock (app.Server.Store)
            {
                return condition();
            }
        }, TimeSpan.FromSeconds(15)));
    }
}
