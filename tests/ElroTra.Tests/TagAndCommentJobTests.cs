/*
 * End-to-end tests of the tag explorer, copying tags, tag lists, comments and canned responses,
 * each run in an AppSession opened on the home of the channel whose id is Channel. Each action
 * runs through app.Run and is followed by app.Idle or app.Settle before the next read, and the
 * stub server's Store is then checked for what reached the server. Shared helpers at the end open
 * the tag explorer from the menu and search it, tick two tags and open the copy popup, and switch
 * the channel home to its comments tab.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Mobile;
using ElroTra.Stubs.Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// Tag tools (J26-J29) and comments (J32-J39) as the user does them on the channel "Kitchen Lab".
    /// </summary>
    public class TagAndCommentJobTests
    {
        /// <summary>
        /// The session's channel: seeded records use it as YouTubeChannelId, and the tests expect
        /// new tag lists, canned responses and replies to carry it.
        /// </summary>
        const string Channel = "UCKitchenLabStandIn00001";

        [Fact]
        public void ExploringATagShowsItsScoreAndTheFreeShareOfItsResults()
        {
            using var app = AppSession.OnChannelHome();

            var vm = Explore(app, "sourdough");

            Assert.True(vm.HasPerformedSearch);
            Assert.True(vm.Item.Score > 0);
            // The session uses the free licence, so only three of the related tags are shown.
            Assert.Equal(3, vm.Item.TagScores.Count);
            // The assertion expects the searched tag itself first among the auto-complete tags.
            Assert.Equal(new[] { "sourdough", "sourdough bread", "sourdough for beginners" }, vm.Item.AutoCompleteTags.Select(t => t.Tag));

            // A search that finds nothing leaves no tag selected.
            app.Run(() => vm.ItemSelectedCommand.Execute(vm.Item.AutoCompleteTags[1]));
            // A tag is selected before this search so that the empty result has a selection to
            // clear.
            Search(app, "zzqx");
            Assert.Equal("No results, please try a new tag.", app.Run(() => vm.Instructions));
            app.Run(() => Assert.DoesNotContain(vm.Item.AutoCompleteTags, t => t.IsSelected));
        }

        [Fact]
        public void CopyingExplorerTagsFromAVideoAddsThemToTheVideo()
        {
            using var app = AppSession.OnChannelHome();
            app.Run(() =>
            {
                var videos = app.Page<VideosListPage>().ViewModel;
                videos.ItemSelectedCommand.Execute(videos.Items.Single(v => v.YouTubeId == "kLsourdough"));
            });
            app.Settle();
            app.Run(() => app.Page<VideoHomePage>().ViewModel.ViewModelForVideoTags.OpenExploreTagsCommand.Execute(null));
            app.Idle();
            var vm = app.Run(() => app.Page<TagExplorerPage>().ViewModel);
            Search(app, "sourdough");

            // Ticks one auto-complete tag; footer button 1 then copies it into the video's tags on
            // the server.
            app.Run(() => vm.ItemSelectedCommand.Execute(vm.Item.AutoCompleteTags.Single(t => t.Tag == "sourdough for beginners")));
            app.Run(() => vm.FooterButton1Command.Execute(null));
            app.Idle();

            // The video in the server's store now lists the copied tag.
            Assert.Contains("sourdough for beginners", app.Server.Store.Videos.Single(v => v.Id == "kLsourdough").Tags);
            app.Run(() => app.Page<VideoHomePage>());
        }

        [Fact]
        public void CopyingExplorerTagsToTheClipboardJoinsThemWithCommas()
        {
            using var app = AppSession.OnChannelHome();
            var vm = Explore(app, "sourdough");

            var popup = CopyPopup(app, vm);
            app.Run(() => popup.ViewModel.CopyToClipboardCommand.Execute(null));
            app.Idle();

            // CopyPopup ticks two different tags, so the clipboard holds exactly two tags joined
            // by a bare comma.
            Assert.Equal(string.Join(",", popup.ViewModel.Tags), Clipboard.Text);
            Assert.Equal(2, Clipboard.Text.Split(',').Length);
        }

        [Fact]
        public void CopyingExplorerTagsIntoATagListMadeOnTheWaySavesItWithThem()
        {
            using var app = AppSession.OnChannelHome();
            var vm = Explore(app, "sourdough");
            var popup = CopyPopup(app, vm);
            // Copying to a tag list opens TagListSelectPage, and its footer button starts a new
            // list.
            app.Run(() => popup.ViewModel.CopyToTagListCommand.Execute(null));
            app.Idle();

            app.Run(() => app.Page<TagListSelectPage>().ViewModel.FooterButton1Command.Execute(null));
            app.Idle();
            app.Run(() =>
            {
                var edit = app.Page<TagListEditPage>().ViewModel;
                // The name goes on TemporaryItem, the edit page's working copy, before Save.
                edit.TemporaryItem.Name = "Bread ideas";
                edit.SaveCommand.Execute(null);
            });
            app.Idle();
            app.Run(() =>
            {
                var select = app.Page<TagListSelectPage>().ViewModel;
                // Selecting the newly saved list copies the popup's tags into it.
                select.ItemSelectedCommand.Execute(select.Items.Single(l => l.Name == "Bread ideas"));
            });
            app.Idle();

            // Single requires that the list made here is the only tag list on the server.
            var saved = app.Server.Store.TagLists.Single();
            Assert.Equal(("Bread ideas", Channel), (saved.Name, saved.YouTubeChannelId));
            Assert.Equal(popup.ViewModel.Tags, saved.Tags);
            app.Run(() => app.Page<TagExplorerPage>());
        }

        [Fact]
        public async Task CommentsTabShowsTheChannelsThreadsNewestFirstWithTheirReplies()
        {
            using var app = AppSession.OnChannelHome();

            var vm = OpenComments(app);

            // Threads are listed newest first, and each is followed by its replies (ids ending in
            // ".r1").
            Assert.Equal(new[] { "UgxKL2", "UgxKL1", "UgxKL1.r1", "UgxKL3", "UgxKL3.r1", "UgxKL4" }, vm.Items.Select(c => c.YouTubeId));
            // The phone's local store holds all six items: four threads and two replies.
            Assert.Equal(6, (await app.Run(() => CommentsService.GetLocalAsync())).Count);
        }

        [Fact]
        public void HidingThreadsIRepliedToHidesThoseWhoseLatestReplyIsMine()
        {
            using var app = AppSession.OnChannelHome();
            // Maya answered after the channel's reply; the channel answered after Ana.
            app.Server.Store.Comments.Add(Reply("UgxKL1.r2", "UgxKL1", "kLsourdough", "UCviewerMayaBakes0000001", 1));
            app.Server.Store.Comments.Add(Reply("UgxKL3.r2", "UgxKL3", "kLknifeSkil", Channel, 10));
            var vm = OpenComments(app);

            app.Run(() => vm.ShowFilterCommand.Execute(null));
            app.Idle();
            app.Run(() =>
            {
                // The filter popup's content is a CommentsFilterView; popup button 1 applies the
                // flag set on it.
                var popup = (Popup)app.Popup.Page;
                ((CommentsFilterView)popup.PopupContent).HideCommentsIRepliedTo = true;
                popup.ViewModel.PopupButton1TapCommand.Execute(null);
            });
            app.Idle();

            // UgxKL3 and its replies drop out, because the channel replied last there. UgxKL1
            // stays with Maya's new reply r2.
            Assert.Equal(new[] { "UgxKL2", "UgxKL1", "UgxKL1.r1", "UgxKL1.r2", "UgxKL4" }, vm.Items.Select(c => c.YouTubeId));
            Assert.Equal("Showing: All Except Hidden & Replied To", ApplicationSettings.ContextChannelSettings.CommentsFilterDescription);
            // Applying the filter also closes the popup.
            Assert.Null(app.Popup.Page);
        }

        [Fact]
        public void AutoIncludeChannelSettingStartsRepliesWithTheAuthorsName()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenComments(app);

            app.Run(() => vm.ShowSettingsCommand.Execute(null));
            app.Idle();
            app.Run(() =>
            {
                var popup = (Popup)app.Popup.Page;
                ((CommentsSettingsView)popup.PopupContent).AutoIncludeChannelInReply = true;
                popup.ViewModel.PopupButton1TapCommand.Execute(null);
            });
            app.Idle();
            // Selecting a thread opens the reply page, which is where the new setting shows.
            app.Run(() => vm.ItemSelectedCommand.Execute(vm.Items.Single(c => c.YouTubeId == "UgxKL2")));
            app.Idle();

            // With the setting on, the reply starts with "+", the author's name and a trailing
            // space.
            Assert.Equal("+Tom R ", app.Run(() => app.Page<CommentReplyPage>().ViewModel.ReplyText));
            Assert.True(ApplicationSettings.ContextChannelSettings.Comments_AutoIncludeChannelInReply);
        }

        [Fact]
        public void ReplyingToACommentPostsItInItsThreadAndListsIt()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenComments(app);
            app.Run(() => vm.ItemSelectedCommand.Execute(vm.Items.Single(c => c.YouTubeId == "UgxKL2")));
            app.Idle();

            app.Run(() =>
            {
                var reply = app.Page<CommentReplyPage>().ViewModel;
                reply.ReplyText = "Bread flour, around 12% protein.";
                reply.SaveCommand.Execute(null);
            });
            app.Idle();

            var posted = app.Server.Store.Comments.Single(c => c.Comment == "Bread flour, around 12% protein.");
            // The reply is stored as a reply in thread UgxKL2, authored by the session's channel.
            Assert.Equal(("UgxKL2", true, Channel), (posted.ParentThreadId, posted.IsReply, posted.AuthorChannelId));
            // The new reply appears in the list under its parent thread.
            Assert.Contains(vm.Items, c => c.YouTubeId == posted.YouTubeId && c.ParentComment?.YouTubeId == "UgxKL2");
            app.Run(() => app.Page<CommentsListPage>());
        }

        [Fact]
        public void ReplyingWithACannedResponseFillsInTheAuthorsName()
        {
            using var app = AppSession.OnChannelHome();
            // The {N} in the template is the placeholder for the comment author's name, as the
            // assertion on the reply text shows.
            app.Server.Store.CannedResponses.Add(new CannedResponseProxy { Id = Guid.NewGuid(), YouTubeChannelId = Channel, Name = "Thanks", Template = "Thanks {N}, happy baking!", DateModified = DateTime.UtcNow });
            var vm = OpenComments(app);

            // A long press opens the canned response select page instead of the plain reply page.
            app.Run(() => vm.ItemLongPressedCommand.Execute(vm.Items.Single(c => c.YouTubeId == "UgxKL1")));
            app.Idle();
            app.Run(() =>
            {
                var select = app.Page<CannedResponseSelectPage>().ViewModel;
                select.ItemSelectedCommand.Execute(select.Items.Single(r => r.Name == "Thanks"));
            });
            app.Idle();

            Assert.Equal("Thanks Maya Bakes, happy baking!", app.Run(() => app.Page<CommentReplyPage>().ViewModel.ReplyText));
            // After a response is chosen, the select page is no longer on the navigation stack.
            Assert.DoesNotContain(app.Run(() => NavigationHelper.CurrentNavigationPage.Navigation.NavigationStack.ToList()), p => p is CannedResponseSelectPage);
        }

        [Fact]
        public void ACannedResponseAddedAfterTheSelectPageWasOpenedIsListed()
        {
            using var app = AppSession.OnChannelHome();
            // The select page's view model is held after leaving that page, so the test can see
            // whether later changes reach it.
            var (select, list) = OpenSelectPageThenCannedResponses(app);
            app.Run(() => list.FooterButton1Command.Execute(null));
            app.Idle();
            app.Run(() =>
            {
                var response = app.Page<CannedResponseEditPage>().ViewModel;
                response.TemporaryItem.Name = "Thanks";
                response.TemporaryItem.Template = "Thanks {N}!";
                response.SaveCommand.Execute(null);
            });
            app.Idle();

            // The new response shows both in the Canned Responses list and in the select page's
            // view model held from earlier.
            app.Run(() => Assert.Equal("Thanks", list.Items.Single().Name));
            app.Run(() => Assert.Equal("Thanks", select.Items.Single().Name));
        }

        [Fact]
        public void ACannedResponseRenamedAfterTheSelectPageWasOpenedIsRenamedThere()
        {
            using var app = AppSession.OnChannelHome();
            lock (app.Server.Store)
            {
                app.Server.Store.CannedResponses.Add(Canned("Thanks", DateTime.UtcNow.AddDays(-1)));
            }
            var (select, list) = OpenSelectPageThenCannedResponses(app);
            app.Run(() => list.ItemSelectedCommand.Execute(list.Items.Single()));
            app.Idle();
            app.Run(() =>
            {
                var response = app.Page<CannedResponseEditPage>().ViewModel;
                response.TemporaryItem.Name = "Thanks a lot";
                response.SaveCommand.Execute(null);
            });
            app.Idle();

            // The rename made from the Canned Responses list also reaches the select page's view
            // model held from earlier.
            app.Run(() => Assert.Equal("Thanks a lot", select.Items.Single().Name));
        }

        [Fact]
        public void HidingACommentIsRefusedToTheFreeLicenceWithTheUpgradeMessage()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenComments(app);

            // The session's free licence refuses the hide: the server copy stays visible and the
            // comment stays listed.
            app.Run(() => vm.HideCommentCommand.Execute(vm.Items.Single(c => c.YouTubeId == "UgxKL2")));
            app.Idle();

            Assert.Equal("Sorry you must have a paid account to hide comments.", app.Run(() => ((MessageView)((Popup)app.Popup.Page).PopupContent).Message));
            Assert.False(app.Server.Store.Comments.Single(c => c.YouTubeId == "UgxKL2").Hidden);
            Assert.Contains(vm.Items, c => c.YouTubeId == "UgxKL2");
        }

        [Fact]
        public async Task DeletingACommentRemovesItFromYouTubeTheListAndThePhone()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenComments(app);

            app.Run(() => vm.DeleteItemCommand.Execute(vm.Items.Single(c => c.YouTubeId == "UgxKL1")));
            app.Idle();

            Assert.True(app.Server.Store.Comments.Single(c => c.YouTubeId == "UgxKL1").IsDeleted);
            // UgxKL1 leaves together with its reply UgxKL1.r1, and the other threads keep their
            // order.
            Assert.Equal(new[] { "UgxKL2", "UgxKL3", "UgxKL3.r1", "UgxKL4" }, vm.Items.Select(c => c.YouTubeId));
            Assert.DoesNotContain(await app.Run(() => CommentsService.GetLocalAsync()), c => c.YouTubeId == "UgxKL1");
        }

        [Fact]
        public void TappingACommentersNameOpensTheirChannel()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenComments(app);
            Uri opened = null;
            EventHandler<Uri> onOpened = (s, uri) => opened = uri;
            Browser.Opened += onOpened;

            app.Run(() => vm.ViewChannelCommand.Execute(vm.Items.Single(c => c.YouTubeId == "UgxKL2")));
            app.Idle();

            // The handler is detached before asserting, so it does not outlive this test.
            Browser.Opened -= onOpened;
            // The URL is built with the http scheme from the author's channel id.
            Assert.Equal("http://www.youtube.com/channel/UCviewerTomR000000000002", opened?.ToString());
        }

        /// <summary>
        /// The sync asks for changes since the day before the newest one it holds (at 01:00): a change stamped 12 hours
        /// before that, on the day before, comes; one from days before does not; a deletion comes as a tombstone the list drops.
        /// </summary>
        [Fact]
        public async Task CannedResponsesSyncSinceADayBeforeTheNewestChangeAndDropDeletedOnes()
        {
            using var app = AppSession.OnChannelHome();
            var store = app.Server.Store.CannedResponses;
            // newest is 01:00 five days ago. With day D as today, newest is D-5 01:00, "Hours
            // before" is D-6 13:00 (inside the window from D-6) and "Days before" is D-8 01:00
            // (outside it).
            var newest = DateTime.UtcNow.Date.AddDays(-5).AddHours(1);
            store.Add(Canned("Old", newest.AddDays(-5)));
            store.Add(Canned("Newest", newest));
            // The first sync returns both records, since nothing is held yet.
            var first = await app.Run(() => CannedResponsesService.GetRemoteAsync());

            store.Single(c => c.Name == "Newest").IsDeleted = true;
            // Stamping the deletion with the current time puts it inside the next sync's window,
            // so it arrives as a tombstone.
            store.Single(c => c.Name == "Newest").DateModified = DateTime.UtcNow;
            store.Add(Canned("Hours before", newest.AddHours(-12)));
            store.Add(Canned("Days before", newest.AddDays(-3)));
            var comments = OpenComments(app);
            // A long press opens the select page, whose list is read below after the server
            // changes above.
            app.Run(() => comments.ItemLongPressedCommand.Execute(comments.Items.First()));
            app.Idle();

            Assert.Equal(new[] { "Newest", "Old" }, first.Select(c => c.Name).OrderBy(n => n));
            // Old, held from the first sync, remains; Newest is dropped by its tombstone and Days
            // before is outside the window. The order is compared as the page lists it.
            Assert.Equal(new[] { "Hours before", "Old" }, app.Run(() => app.Page<CannedResponseSelectPage>().ViewModel.Items.Select(c => c.Name).ToList()));
        }

        /// <summary>
        /// DateCreated and DateModified get the same value, and the template repeats the name.
        /// </summary>
        static CannedResponseProxy Canned(string name, DateTime modified) =>
            new CannedResponseProxy { Id = Guid.NewGuid(), YouTubeChannelId = Channel, Name = name, Template = name, DateCreated = modified, DateModified = modified };

        /// <summary>
        /// The Store id is derived from the YouTube id through Store.ToGuid, and the author's name
        /// is the channel id itself.
        /// </summary>
        static Store.Comment Reply(string id, string thread, string video, string author, int hoursAgo) => new Store.Comment
        {
            Id = Store.ToGuid(id), YouTubeId = id, ParentThreadId = thread, IsReply = true, VideoId = video, AuthorChannelId = author,
            AuthorChannelName = author, Comment = "Reply " + id, CommentDate = DateTime.UtcNow.AddHours(-hoursAgo)
        };

        /// <summary>
        /// Long-presses a comment, which opens the canned response select page, goes back and opens Canned Responses from
        /// the Menu.
        /// </summary>
        static (CannedResponseSelectPageViewModel Select, CannedResponsesListPageViewModel List) OpenSelectPageThenCannedResponses(AppSession app)
        {
            var comments = OpenComments(app);
            app.Run(() => comments.ItemLongPressedCommand.Execute(comments.Items.First()));
            app.Idle();
            var select = app.Run(() => app.Page<CannedResponseSelectPage>().ViewModel);
            // The back press leaves the select page, while its view model stays held in select.
            app.Run(() => app.Activity.OnBackPressed());
            app.Idle();
            AccountAndMenuJobTests.Menu(app, "CannedResponses");
            var list = app.Run(() => app.Page<CannedResponsesListPage>().ViewModel);
            return (select, list);
        }

        static TagExplorerPageViewModel Explore(AppSession app, string tag)
        {
            AccountAndMenuJobTests.Menu(app, "TagExplorer");
            var vm = app.Run(() => app.Page<TagExplorerPage>().ViewModel);
            Search(app, tag);
            return vm;
        }

        /// <summary>
        /// Types the tag into the search bar and presses its search button.
        /// </summary>
        static void Search(AppSession app, string tag)
        {
            app.Run(() =>
            {
                // Single requires that the explorer page has exactly one search bar.
                var searchBar = app.Page<TagExplorerPage>().Descendants().OfType<SearchBar>().Single();
                // Setting Text and then raising the search-pressed event acts like the user
                // pressing the keyboard's search key.
                searchBar.Text = tag;
                ((ISearchBarController)searchBar).OnSearchButtonPressed();
            });
            app.Idle();
        }

        /// <summary>
        /// Ticks the first related result and the first auto-complete one that differs, then taps the footer.
        /// </summary>
        static CopyTagsPopup CopyPopup(AppSession app, TagExplorerPageViewModel vm)
        {
            app.Run(() =>
            {
                vm.ItemSelectedCommand.Execute(vm.Item.TagScores[0]);
                // The filter skips the tag already ticked, so exactly two different tags are
                // selected, which the clipboard test counts.
                vm.ItemSelectedCommand.Execute(vm.Item.AutoCompleteTags.First(t => t.Tag != vm.Item.TagScores[0].Tag));
                vm.FooterButton1Command.Execute(null);
            });
            app.Idle();
            // The copy popup is the page app.Popup holds after the footer tap.
            return app.Run(() => (CopyTagsPopup)app.Popup.Page);
        }

        static CommentsListPageViewModel OpenComments(AppSession app)
        {
            app.Run(() =>
            {
                var home = app.Page<ChannelHomePage>();
                // Children[1] is the comments tab; Settle runs before CommentsListPage's view
                // model is read.
                home.CurrentPage = home.Children[1];
            });
            app.Settle();
            return app.Run(() => app.Page<CommentsListPage>().ViewModel);
        }
    }
}
