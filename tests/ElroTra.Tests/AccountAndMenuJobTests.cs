/*
 * Drives the whole app in process through AppSession to check the account, channel, menu-tool and
 * upgrade flows. Each test starts a session, often already signed in on a channel home, performs
 * user actions as view-model commands on the main thread and waits for the app to settle, then
 * asserts on the page on top, ApplicationSettings, App.Instance and the server's Store. Server
 * data is seeded or changed directly in app.Server.Store under a lock on that store, before the
 * app next fetches it. The app version environment variable and Browser.Opened are process-wide,
 * so tests that change them undo the change in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElroTra.Mobile.Client;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// Account and channel jobs (J02-J09b), the menu tools (J48-J54), the upgrade page (J55-J58) and the free limits.
    /// </summary>
    public class AccountAndMenuJobTests
    {
        /// <summary>
        /// Kitchen Lab's channel id; Seed files every item under it, and tests find the channel in
        /// the server store by it.
        /// </summary>
        const string KitchenLab = "UCKitchenLabStandIn00001";

        [Fact]
        public void AfterAnUpdateWhatsNewListsTheNewFeaturesAndContinuesToLogin()
        {
            // The first session's device folder is read while that session is open, so that a
            // second session can start on the same saved state.
            string deviceFolder;
            using (AppSession.Start())
            {
                deviceFolder = Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR");
            }
            // The update: a higher version starts on the same device folder.
            Environment.SetEnvironmentVariable("ELROTRA_APP_VERSION", "1.1");
            try
            {
                // If the app calls VersionTracking.Track, the stub reads Versions = "1.0" from the
                // first session: "1.1" is not in it, so IsFirstLaunchForCurrentVersion is true,
                // while IsFirstLaunchEver is false because the list is not empty, and "1.0|1.1" is
                // saved.
                using var app = AppSession.Start(deviceFolder);

                // NotEmpty keeps the next check from passing when both lists are empty;
                // Assert.Equal then requires the same descriptions as FeaturesService, in the same
                // order.
                var shown = app.Run(() => app.Page<WhatsNewPage>().ViewModel.Items.Select(f => f.Description).ToList());
                Assert.NotEmpty(shown);
                Assert.Equal(FeaturesService.GetFeatures().Select(f => f.Description), shown);

                // The footer button leaves What's New, and the login page must then be on top.
                Do(app, () => app.Page<WhatsNewPage>().ViewModel.FooterButton1Command.Execute(null));
                app.Run(() => app.Page<LoginPage>());
            }
            finally
            {
                // Reset even when an assertion fails, because the variable is process-wide and a
                // later session would otherwise start as version 1.1.
                Environment.SetEnvironmentVariable("ELROTRA_APP_VERSION", null);
            }
        }

        [Fact]
        public void LongPressOnLoginShowsTheIdsAndTurnsOnDebugLogging()
        {
            using var app = AppSession.Start().FinishWelcomeTour();

            // The command shows a message with both ids and also raises the stored log level to
            // Debug.
            Do(app, () => app.Page<LoginPage>().ViewModel.IdentificationCommand.Execute(null));

            var message = Message(app);
            Assert.Contains("Install Id: " + ApplicationSettings.InstallId, message);
            Assert.Contains("Device Id: " + ApplicationSettings.DeviceId, message);
            Assert.Equal(LogLevels.Debug, ApplicationSettings.LogLevel);
        }

        [Fact]
        public void SigningOutForgetsTheUserAndReturnsToLogin()
        {
            using var app = AppSession.OnChannelHome();

            Menu(app, "SignOut");

            app.Run(() => app.Page<LoginPage>());
            // Sign-out must clear the in-memory user as well as the stored user and channel ids.
            Assert.Null(App.Instance.ContextUser);
            Assert.Null(ApplicationSettings.ContextUserId);
            Assert.Null(ApplicationSettings.ContextChannelId);
        }

        [Fact]
        public void RefreshingTheChannelListShowsTheServersChanges()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "Channels");
            // Edits go to the server's records under the store's lock, the same lock Seed takes.
            lock (app.Server.Store)
            {
                app.Server.Store.Channels.Single(c => c.Title == "Trail Notes").Title = "Trail Notes Weekly";
            }

            Do(app, () => app.Page<ChannelsListPage>().ViewModel.RefreshCommand.Execute(null));

            // Only a fresh fetch can show the new title; the expected order has Kitchen Lab before
            // the renamed Trail Notes Weekly.
            app.Run(() => Assert.Equal(new[] { "Kitchen Lab", "Trail Notes Weekly" }, app.Page<ChannelsListPage>().ViewModel.Items.Select(c => c.Title)));
        }

        [Fact]
        public void AddingAChannelLinksItAndOpensItsHome()
        {
            using var app = AppSession.Start().FinishWelcomeTour().SignIn();
            // The stub browser appends this account as login_hint whenever it is sent to Google's
            // sign-in page, so the account picks which channel gets linked.
            Browser.Account = "homechef@example.com";

            app.Run(() => app.Page<ChannelsListPage>().ViewModel.FooterButton1Command.Execute(null));
            app.Settle();

            app.Run(() => app.Page<ChannelHomePage>());
            // The linked channel becomes the context channel and is also added to the channel
            // list.
            Assert.Equal("Home Chef Daily", App.Instance.ContextChannel.Title);
            Menu(app, "Channels");
            app.Run(() => Assert.Contains("Home Chef Daily", app.Page<ChannelsListPage>().ViewModel.Items.Select(c => c.Title)));
        }

        [Fact]
        public void AddingAChannelWhenTheAccountHasNoneWithVideosSaysSo()
        {
            using var app = AppSession.Start().FinishWelcomeTour().SignIn();
            Browser.Account = "viewer@example.com";

            Do(app, () => app.Page<ChannelsListPage>().ViewModel.FooterButton1Command.Execute(null));

            // Linking is refused with this message, and the list page stays on top.
            Assert.Equal("Channel not found, please select a channel with at least 1 uploaded video.", Message(app));
            app.Run(() => app.Page<ChannelsListPage>());
        }

        [Fact]
        public void SwitchingChannelOpensTheOtherChannelsVideos()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "Channels");

            app.OpenChannel("Trail Notes");

            Assert.Equal("Trail Notes", App.Instance.ContextChannel.Title);
            // Every shown video must belong to Trail Notes' channel id, and the list must not be
            // empty, so an empty list cannot pass.
            var trailVideos = app.Server.Store.Videos.Where(v => v.ChannelId == "UCTrailNotesStandIn00002").Select(v => v.Id).ToList();
            var shown = app.Run(() => app.Page<VideosListPage>().ViewModel.Items.Select(v => v.YouTubeId).ToList());
            Assert.NotEmpty(shown);
            Assert.All(shown, id => Assert.Contains(id, trailVideos));
        }

        [Fact]
        public void TappingTheSubscriberCountShowsTheNewCountAndTheChange()
        {
            using var app = AppSession.OnChannelHome();
            lock (app.Server.Store)
            {
                // With Kitchen Lab seeded at 1284 subscribers, adding 12 makes 1296; the change
                // text is trimmed before it is compared with "+12".
                app.Server.Store.Channels.Single(c => c.YouTubeId == KitchenLab).SubscriberCount += 12;
            }

            // SubscriberView digs the LiveSubscribersView out of the videos page.
            Do(app, () => SubscriberView(app).LiveSubscriberCountRefreshCommand.Execute(null));

            Assert.Equal(1296, App.Instance.ContextChannel.SubscriberCount);
            Assert.Equal("+12", DataRefresher.Instance.LiveSubscriberCountChange.Trim());
        }

        [Fact]
        public void LongPressOnTheSubscriberCountSwitchesToTheApiWhichRefreshesAtMostEveryTenMinutes()
        {
            using var app = AppSession.OnChannelHome();
            lock (app.Server.Store)
            {
                app.Server.Store.Channels.Single(c => c.YouTubeId == KitchenLab).SubscriberCount = 1300;
            }

            // The toggle switches the count source to the API, and the next refresh must return
            // the server's 1300.
            app.Run(() => SubscriberView(app).ToggleUseApiForSubscriberCountCommand.Execute(null));
            Do(app, () => SubscriberView(app).LiveSubscriberCountRefreshCommand.Execute(null));
            Assert.True(ApplicationSettings.UseApiForSubscriberCount);
            Assert.Equal(1300, App.Instance.ContextChannel.SubscriberCount);

            // A second API refresh straight after the first is refused, since the API may be read
            // at most every ten minutes.
            Do(app, () => SubscriberView(app).LiveSubscriberCountRefreshCommand.Execute(null));
            Assert.Equal("Subscriber count refreshes are limited to every 10 minutes.", Message(app));
        }

        [Fact]
        public void ThreeFailedCountLookupsSwitchToTheApi()
        {
            using var app = AppSession.OnChannelHome();
            lock (app.Server.Store)
            {
                // Changing the stored YouTube id makes the count lookup fail for the context
                // channel.
                app.Server.Store.Channels.Single(c => c.YouTubeId == KitchenLab).YouTubeId = "UCgoneFromYouTube";
            }

            // The flag must still be off before each of the three tries; only after the third
            // failure is the API switched on and the message shown.
            for (var i = 0; i < 3; i++)
            {
                Assert.False(ApplicationSettings.UseApiForSubscriberCount);
                Do(app, () => SubscriberView(app).LiveSubscriberCountRefreshCommand.Execute(null));
            }

            Assert.Equal("The YouTube channel count is not available.", Message(app));
            Assert.True(ApplicationSettings.UseApiForSubscriberCount);
        }

        [Fact]
        public void TopicPlannerListsFiltersAndSortsTopics()
        {
            using var app = AppSession.OnChannelHome();
            // Each tuple is (title, complete, days ago created); Apple pie is the only incomplete
            // topic.
            Seed(app, "TopicPlanner", ("Bread ideas", true, 3), ("Apple pie", false, 1), ("Cake decorating", true, 2));
            Menu(app, "TopicPlanner");
            var list = app.Run(() => app.Page<TopicsListPage>().ViewModel);
            // Before filtering the list is ordered by title.
            app.Run(() => Assert.Equal(new[] { "Apple pie", "Bread ideas", "Cake decorating" }, list.Items.Select(t => t.Title)));

            Do(app, () => list.ShowFilterCommand.Execute(null));
            Do(app, () =>
            {
                var popup = (Popup)app.Popup.Page;
                // The labels fire their tap gestures as a user's taps would; the popup's first
                // button then applies the filter and the sort.
                Tap(popup.PopupContent.FindByName<Label>("lblFilterByComplete"));
                Tap(popup.PopupContent.FindByName<Label>("lblSortByDateCreated"));
                popup.ViewModel.PopupButton1TapCommand.Execute(null);
            });

            // Apple pie drops out as incomplete, and Bread ideas (3 days old) stays ahead of Cake
            // decorating (2 days old).
            app.Run(() => Assert.Equal(new[] { "Bread ideas", "Cake decorating" }, list.Items.Select(t => t.Title)));
        }

        [Fact]
        public void AddingAndEditingATopicSavesItOnTheServer()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "TopicPlanner");
            var list = app.Run(() => app.Page<TopicsListPage>().ViewModel);

            // The footer button opens an empty topic for editing.
            Do(app, () => list.FooterButton1Command.Execute(null));
            Do(app, () =>
            {
                var topic = app.Page<TopicEditPage>().ViewModel;
                topic.TemporaryItem.Title = "Sourdough pizza";
                topic.SaveCommand.Execute(null);
            });
            // Single also checks that the save created exactly one topic, filed under the context
            // channel.
            var saved = app.Server.Store.Topics.Single();
            Assert.Equal(("Sourdough pizza", KitchenLab), (saved.Title, saved.YouTubeChannelId));

            // Reopening the item and saving again must update the same server record; Single fails
            // if a second record was added.
            Do(app, () => list.ItemSelectedCommand.Execute(list.Items.Single()));
            Do(app, () =>
            {
                var topic = app.Page<TopicEditPage>().ViewModel;
                topic.TemporaryItem.Title = "Sourdough pizza night";
                topic.TemporaryItem.IsComplete = true;
                topic.SaveCommand.Execute(null);
            });

            saved = app.Server.Store.Topics.Single();
            Assert.Equal(("Sourdough pizza night", true), (saved.Title, saved.IsComplete));
            // The app's list shows the new title without another refresh.
            app.Run(() => Assert.Equal("Sourdough pizza night", list.Items.Single().Title));
        }

        [Fact]
        public void DeletingATopicDeletesItOnTheServer()
        {
            using var app = AppSession.OnChannelHome();
            Seed(app, "TopicPlanner", ("Bread ideas", false, 1));
            Menu(app, "TopicPlanner");
            var list = app.Run(() => app.Page<TopicsListPage>().ViewModel);

            // The context menu is opened on the item, and the delete takes the item back from
            // ContextMenuItem.
            Do(app, () => list.ContextMenuCommand.Execute(list.Items.Single()));
            Do(app, () => list.DeleteItemCommand.Execute(list.ContextMenuItem));

            // The server keeps the record with IsDeleted set, while the app's list becomes empty.
            Assert.True(app.Server.Store.Topics.Single().IsDeleted);
            app.Run(() => Assert.Empty(list.Items));
        }

        [Fact]
        public void AddingAndDeletingACannedResponseChangesItOnTheServer()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "CannedResponses");
            var list = app.Run(() => app.Page<CannedResponsesListPage>().ViewModel);

            Do(app, () => list.FooterButton1Command.Execute(null));
            Do(app, () =>
            {
                var response = app.Page<CannedResponseEditPage>().ViewModel;
                response.TemporaryItem.Name = "Thanks";
                response.TemporaryItem.Template = "Thanks for watching, {0}!";
                response.SaveCommand.Execute(null);
            });
            // The template reaches the server unchanged, placeholder included.
            Assert.Equal("Thanks for watching, {0}!", app.Server.Store.CannedResponses.Single().Template);
            app.Run(() => Assert.Equal("Thanks", list.Items.Single().Name));

            // Canned responses are deleted the same way as topics: context menu first, then
            // delete.
            Do(app, () => list.ContextMenuCommand.Execute(list.Items.Single()));
            Do(app, () => list.DeleteItemCommand.Execute(list.ContextMenuItem));

            Assert.True(app.Server.Store.CannedResponses.Single().IsDeleted);
            app.Run(() => Assert.Empty(list.Items));
        }

        [Fact]
        public void ReopeningACannedResponseAfterBackShowsTheSavedName()
        {
            using var app = AppSession.OnChannelHome();
            Seed(app, "CannedResponses", ("Thanks", false, 1));
            Menu(app, "CannedResponses");
            var list = app.Run(() => app.Page<CannedResponsesListPage>().ViewModel);

            Do(app, () => list.ItemSelectedCommand.Execute(list.Items.Single()));
            // The name is changed on the edit page and Back is pressed without saving.
            Do(app, () => app.Page<CannedResponseEditPage>().ViewModel.TemporaryItem.Name = "Thanks a lot");
            Do(app, () => app.Activity.OnBackPressed());
            Do(app, () => list.ItemSelectedCommand.Execute(list.Items.Single()));

            // Reopening must show the saved name, so an edit in TemporaryItem that was not saved
            // is not kept after Back.
            Assert.Equal("Thanks", app.Run(() => app.Page<CannedResponseEditPage>().ViewModel.TemporaryItem.Name));
        }

        [Fact]
        public void RenamingAndDeletingATagListChangesItOnTheServer()
        {
            using var app = AppSession.OnChannelHome();
            Seed(app, "TagLists", ("Pasta", false, 1));
            Menu(app, "TagLists");
            var list = app.Run(() => app.Page<TagListsListPage>().ViewModel);

            Do(app, () => list.ItemSelectedCommand.Execute(list.Items.Single()));
            Do(app, () =>
            {
                var tagList = app.Page<TagListEditPage>().ViewModel;
                tagList.TemporaryItem.Name = "Pasta night";
                tagList.SaveCommand.Execute(null);
            });
            var saved = app.Server.Store.TagLists.Single();
            // Renaming must keep the tag list's tags; the seeded list holds only "fresh pasta".
            Assert.Equal(("Pasta night", "fresh pasta"), (saved.Name, string.Join(",", saved.Tags)));

            Do(app, () => list.ContextMenuCommand.Execute(list.Items.Single()));
            Do(app, () => list.DeleteItemCommand.Execute(list.ContextMenuItem));

            // As with topics, deletion only flags the server record.
            Assert.True(app.Server.Store.TagLists.Single().IsDeleted);
            app.Run(() => Assert.Empty(list.Items));
        }

        [Theory]
        [InlineData("TopicPlanner", 5, "Sorry, you are limited to creating a max of 5 Video Topics.")]
        [InlineData("CannedResponses", 1, "Sorry, you are limited to creating a max of 1 Canned Responses.")]
        [InlineData("TagLists", 3, "Sorry, you are limited to creating a max of 3 tag lists.")]
        public void AddingOneMoreThanTheFreeLimitOffersTheUpgrade(string tool, int limit, string message)
        {
            using var app = AppSession.OnChannelHome();
            // Seeds exactly the limit, items 1 to limit created 1 to limit days ago, so the add
            // below is one too many: for TagLists that is three items, and the fourth is refused.
            Seed(app, tool, Enumerable.Range(1, limit).Select(i => ("Item " + i, false, i)).ToArray());
            Menu(app, tool);

            // The tool pages differ, so the current page's view model is taken from the navigation
            // stack as BasePageViewModel, whose first footer button adds an item.
            Do(app, () => ((BasePageViewModel)NavigationHelper.CurrentNavigationPage.CurrentPage.BindingContext).FooterButton1Command.Execute(null));

            Assert.Equal(message, Message(app));
            // After the message the upgrade page must be on top.
            app.Run(() => app.Page<UpgradePage>());
        }

        [Fact]
        public void GetHelpOpensTheHelpCenterInTheBrowser()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "Feedback");
            var opened = new List<Uri>();
            EventHandler<Uri> record = (s, uri) => opened.Add(uri);
            // Browser.Opened is static, so the handler is removed in finally and cannot record
            // links opened by other tests.
            Browser.Opened += record;
            try
            {
                Do(app, () => app.Page<FeedbackPage>().ViewModel.OpenWebCommand.Execute(null));
            }
            finally
            {
                Browser.Opened -= record;
            }

            // Exactly one link must open, the help center's.
            Assert.Equal(new[] { new Uri("https://help-center.example/hc/en-us") }, opened);
        }

        [Fact]
        public void CommunityAndOurChannelOpenTheirPages()
        {
            using var app = AppSession.OnChannelHome();

            Menu(app, "Community");
            app.Run(() => Assert.Equal("https://www.elrotra.example/community", app.Page<WebPage>().ViewModel.Url));
            // Popping the web page returns to the channel home, the page Menu works from.
            Do(app, () => NavigationHelper.PopAsync());
            Menu(app, "OurChannel");
            app.Run(() => Assert.Equal("https://www.elrotra.example/channel", app.Page<WebPage>().ViewModel.Url));
        }

        [Fact]
        public void TheUpgradePageShowsTheStorePrice()
        {
            using var app = AppSession.OnChannelHome();

            Menu(app, "Upgrade");

            var page = app.Run(() => app.Page<UpgradePage>().ViewModel);
            // The price line embeds the page's own CancelDate, so the test reads that date instead
            // of fixing one.
            Assert.Equal("* $2.99 USD billed monthly starting " + page.CancelDate, page.Price);
        }

        [Fact]
        public void BuyingFailsWhileTheStoreRefusesAndTheLicenceStaysFree()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "Upgrade");

            Do(app, () => app.Page<UpgradePage>().ViewModel.PurchaseUpgradeCommand.Execute(null));

            // The store refuses payment, so the page stays, no purchase reaches the server, and
            // the licence stays Limited everywhere.
            Assert.Equal("Payment does not seem to be enabled/allowed, please try again.", Message(app));
            app.Run(() => app.Page<UpgradePage>());
            Assert.Empty(app.Server.Store.Purchases);
            AssertStillFree(app);
        }

        [Fact]
        public void RestoringFindsNoPurchaseAndTheLicenceStaysFree()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "Upgrade");

            Do(app, () => app.Page<UpgradePage>().ViewModel.RestorePurchasesCommand.Execute(null));

            // No purchase exists for this channel, so nothing is restored.
            Assert.Equal("Sorry, no existing payment found for this Channel.", Message(app));
            AssertStillFree(app);
        }

        [Fact]
        public void TermsAndPrivacyOpenTheirPages()
        {
            using var app = AppSession.OnChannelHome();
            Menu(app, "Upgrade");

            Do(app, () => app.Page<UpgradePage>().ViewModel.ShowTOSCommand.Execute(null));
            app.Run(() => Assert.Equal("https://www.elrotra.example/termsofuse", app.Page<WebPage>().ViewModel.Url));
            // The same pop returns to the upgrade page before the privacy link is tried.
            Do(app, () => NavigationHelper.PopAsync());
            Do(app, () => app.Page<UpgradePage>().ViewModel.ShowPrivacyCommand.Execute(null));
            app.Run(() => Assert.Equal("https://www.elrotra.example/privacy", app.Page<WebPage>().ViewModel.Url));
        }

        /// <summary>
        /// Opens the menu tab and taps its item.
        /// </summary>
        internal static void Menu(AppSession app, string item)
        {
            // Selecting the MenuPage tab first puts it on top so app.Page<MenuPage>() can find it;
            // Single throws if the home page has no menu tab or more than one.
            Do(app, () =>
            {
                var home = app.Page<ChannelHomePage>();
                home.CurrentPage = home.Children.OfType<MenuPage>().Single();
                app.Page<MenuPage>().ViewModel.MenuItemTappedCommand.Execute(item);
            });
        }

        /// <summary>
        /// Does on the main thread what the user does, then waits until the app has settled.
        /// </summary>
        static void Do(AppSession app, Action action)
        {
            // Runs the action on the main thread, then Idle waits until the app has settled before
            // the caller asserts.
            app.Run(action);
            app.Idle();
        }

        /// <summary>
        /// Items of a menu tool on the server for Kitchen Lab: (title, complete, days ago created).
        /// </summary>
        static void Seed(AppSession app, string tool, params (string Title, bool Complete, int DaysAgo)[] items)
        {
            // The store is locked for the whole batch, so all the items arrive together.
            var s = app.Server.Store;
            lock (s)
            {
                foreach (var (title, complete, daysAgo) in items)
                {
                    // Each item is dated DaysAgo days before now, as both created and modified
                    // date.
                    var created = DateTime.UtcNow.AddDays(-daysAgo);
                    // A tool name other than TopicPlanner or CannedResponses always seeds tag
                    // lists.
                    if (tool == "TopicPlanner")
                        s.Topics.Add(new VideoTopicProxy { Id = Guid.NewGuid(), YouTubeChannelId = KitchenLab, Title = title, IsComplete = complete, DateCreated = created, DateModified = created });
                    else if (tool == "CannedResponses")
                        s.CannedResponses.Add(new CannedResponseProxy { Id = Guid.NewGuid(), YouTubeChannelId = KitchenLab, Name = title, Template = "Thanks!", DateCreated = created, DateModified = created });
                    else
                        s.TagLists.Add(new TagListProxy_v2 { Id = Guid.NewGuid(), YouTubeChannelId = KitchenLab, Name = title, Tags = new List<string> { "fresh pasta" }, DateCreated = created, DateModified = created });
                }
            }
        }

        /// <summary>
        /// Searches the videos page for its LiveSubscribersView.
        /// </summary>
        static LiveSubscribersView SubscriberView(AppSession app) => Find<LiveSubscribersView>(app.Page<VideosListPage>());

        /// <summary>
        /// Depth-first search of the logical tree: the element itself if it is a T, else the first
        /// match among its children in order, or null when there is none.
        /// </summary>
        static T Find<T>(Element element) where T : Element =>
            element as T ?? ((IElementController)element).LogicalChildren.Select(Find<T>).FirstOrDefault(found => found != null);

        /// <summary>
        /// Fires the view's first tap recognizer as a tap would; First throws if the view has none.
        /// </summary>
        static void Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);

        /// <summary>
        /// The text of the message popup on top.
        /// </summary>
        static string Message(AppSession app) => app.Run(() => ((MessageView)((Popup)app.Popup.Page).PopupContent).Message);

        /// <summary>
        /// The licence is checked in three places: the in-memory user, the user stored on the
        /// device, and every user record on the server.
        /// </summary>
        static void AssertStillFree(AppSession app)
        {
            Assert.Equal(MobileLicenseTypes.Limited, App.Instance.ContextUser.MobileLicenseType);
            Assert.Equal(MobileLicenseTypes.Limited, UsersService.GetLocalAsync(App.Instance.ContextUser.Id).Result.MobileLicenseType);
            Assert.All(app.Server.Store.Users, u => Assert.Equal(MobileLicenseTypes.Limited, u.License));
        }
    }
}
