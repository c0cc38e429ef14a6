/*
 * Drives the Videos tab and a video's detail pages end to end against a stub server. Each test
 * starts an AppSession, usually already on the channel home, and disposes it with using. The
 * helpers act as the user: Row finds a list item, OpenVideo runs the list's item-selected command,
 * and OpenTags and OpenThumbnails then switch the video page's tab. UI objects are only touched
 * inside app.Run, and app.Idle or app.Settle follows each action so its asynchronous work finishes
 * before anything is asserted. Assertions check both view-model state and the server's Store
 * (videos, thumbnails, outbox), and Printed captures console text written by sharing and the
 * browser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Net;
using ElroTra.Mobile.Client;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Mobile;
using ElroTra.Stubs.Server;
using Xamarin.Forms;
using Xunit;

namespace ElroTra.Tests
{
    /// <summary>
    /// The Videos tab and a video's details (jobs J10-J25), on the seeded channel "Kitchen Lab".
    /// </summary>
    public class VideoJobTests
    {
        /// <summary>
        /// Channel id that the seeded store videos are filtered by, so the newest-first test can
        /// build its expected list straight from the store.
        /// </summary>
        const string KitchenLab = "UCKitchenLabStandIn00001";

        /// <summary>
        /// Resolves the list view model from whatever ChannelHomePage is current on each call, so
        /// it still works after navigating away and back; callers reach it inside app.Run.
        /// </summary>
        static VideosListPageViewModel VideosTab(AppSession app) => app.Page<ChannelHomePage>().ViewModel.ViewModelForVideosList;

        /// <summary>
        /// Single throws when the id is missing or appears twice, so a test fails right at the
        /// lookup if the row was removed or not loaded.
        /// </summary>
        static Video Row(AppSession app, string youTubeId) => app.Run(() => VideosTab(app).Items.Single(v => v.YouTubeId == youTubeId));

        /// <summary>
        /// Taps the video's row, as J14 does, and returns the video page on screen.
        /// </summary>
        static VideoHomePage OpenVideo(AppSession app, string youTubeId)
        {
            var video = Row(app, youTubeId);
            // Executing ItemSelectedCommand with the row is the same path a tap on the list item
            // takes.
            app.Run(() => VideosTab(app).ItemSelectedCommand.Execute(video));
            // The wait comes before the lookup so that Page<VideoHomePage> finds the pushed video
            // page rather than running while the list is still on screen.
            app.Settle();
            return app.Run(() => app.Page<VideoHomePage>());
        }

        /// <summary>
        /// Opens the video and taps its Tags tab.
        /// </summary>
        static VideoTagsPage OpenTags(AppSession app, string youTubeId)
        {
            var page = OpenVideo(app, youTubeId);
            // Assigning CurrentPage stands in for tapping the tab; Single requires exactly one
            // child page of that type.
            app.Run(() => page.CurrentPage = page.Children.Single(p => p is VideoTagsPage));
            // Lets the tab's work on appearing, such as loading tag ranks, finish before the page
            // is handed back.
            app.Idle();
            // Returns the tab actually shown, cast back from CurrentPage, rather than the child
            // found above.
            return (VideoTagsPage)app.Run(() => page.CurrentPage);
        }

        /// <summary>
        /// Taps the button with that text on the page.
        /// </summary>
        static void Tap(AppSession app, Page page, string text)
        {
            // Only visible buttons match, so a hidden button with the same text is skipped; Single
            // fails when no visible button or more than one has that text.
            app.Run(() => page.Descendants().OfType<Button>().Single(b => b.Text == text && b.IsVisible).SendClicked());
            app.Idle();
        }

        static void Back(AppSession app)
        {
            // Goes through the activity so the navigation stack pops the way the hardware back
            // button would pop it.
            app.Run(() => app.Activity.OnBackPressed());
            app.Idle();
        }

        /// <summary>
        /// The tags the Tags tab shows, ranked and unranked.
        /// </summary>
        static List<string> Chips(AppSession app, VideoTagsPage page, bool? ranked = null) => app.Run(() =>
            page.Descendants().OfType<TagsView>().Where(v => ranked == null || v.IsRanked == ranked).SelectMany(v => v.Descendants().OfType<TagView>())
                .Select(t => ((Tag)t.BindingContext).TagValue).ToList());

        /// <summary>
        /// Types the tag on the tag edit page on screen and saves it.
        /// </summary>
        static void SaveTag(AppSession app, string tag)
        {
            // The typed value and the save run in one UI call, so SaveCommand reads the value just
            // set on TemporaryItem.
            app.Run(() =>
            {
                var edit = app.Page<TagEditPage>().ViewModel;
                edit.TemporaryItem.TagValue = tag;
                edit.SaveCommand.Execute(null);
            });
            app.Idle();
        }

        /// <summary>
        /// What the phone printed (its share sheet and browser) while the action ran.
        /// </summary>
        static string Printed(AppSession app, Action action)
        {
            // Console output is redirected to a StringWriter for the length of the action; the
            // share sheet and browser calls write their lines there.
            var original = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                app.Run(action);
                // Idle runs inside the try so output written by work that continues after the
                // action is also captured.
                app.Idle();
            }
            finally
            {
                // Restored in finally so that an action that throws does not leave the console
                // redirected for later code.
                Console.SetOut(original);
            }
            return printed.ToString();
        }

        /// <summary>
        /// Opens the video and taps its Thumbnails tab.
        /// </summary>
        static ThumbnailAnalyzerViewModel OpenThumbnails(AppSession app, string youTubeId)
        {
            var page = OpenVideo(app, youTubeId);
            app.Run(() => page.CurrentPage = page.Children.Single(p => p is ThumbnailAnalyzerPage));
            app.Idle();
            // Hands back the thumbnail view model held by the video page's view model, not the tab
            // page itself.
            return page.ViewModel.ViewModelThumbnailAnalyzer;
        }

        /// <summary>
        /// A thumbnail the user had analysed for the video before.
        /// </summary>
        static Store.Analysis Analysed(AppSession app, string youTubeId)
        {
            // 1920x1080 is the size the picked-thumbnail test requires before an image gets
            // scored.
            var image = Images.Picture(1920, 1080, "candidate");
            var (heatmap, score) = Images.Heatmap(image);
            // Saved with Id "candidate", which the thumbnail tests later use to find this row.
            var analysis = new Store.Analysis { Id = "candidate", VideoId = youTubeId, Image = image, Heatmap = heatmap, Score = score };
            // Written straight into the server store, so the Thumbnails tab loads it as an
            // analysis saved earlier instead of one made in this session.
            app.Server.Store.Thumbnails.Add(analysis);
            return analysis;
        }

        [Fact]
        public void TheVideosTabListsTheChannelsVideosNewestFirst()
        {
            using var app = AppSession.OnChannelHome();

            // Ascending DaysAgo puts the most recent video, the one with the fewest days, first.
            var expected = app.Server.Store.Videos.Where(v => v.ChannelId == KitchenLab).OrderBy(v => v.DaysAgo).Select(v => v.Id).ToList();
            Assert.Equal(expected, app.Run(() => VideosTab(app).Items.Select(v => v.YouTubeId).ToList()));
        }

        [Fact]
        public async Task FilteringOutPrivateVideosHidesThemFromTheList()
        {
            using var app = AppSession.OnChannelHome();

            // Opens the filter popup; Idle lets it appear before its content is read.
            app.Run(() => VideosTab(app).ShowFilterCommand.Execute(null));
            app.Idle();
            app.Run(() =>
            {
                var popup = (Popup)app.Popup.Page;
                // Takes the first Switch in the filter view as the private-videos toggle;
                // reordering the switches would change which filter this test turns off.
                var privateSwitch = ((VideosFilterView)popup.PopupContent).Descendants().OfType<Switch>().First();
                privateSwitch.IsToggled = false;
                // The popup's first button applies the filter.
                popup.ViewModel.PopupButton1TapCommand.Execute(null);
            });
            app.Idle();

            app.Run(() => Assert.DoesNotContain(VideosTab(app).Items, v => v.Privacy == VideoPrivacyProxyTypes.Private));
            // Four videos are left after the private ones in the seeded channel are hidden.
            Assert.Equal(4, app.Run(() => VideosTab(app).Items.Count));
            // The choice is also written to the local settings, so it survives a new session.
            Assert.False((await SettingsService.GetLocalAsync()).Videos_ShowPrivate);
        }

        [Fact]
        public void SharingAVideoFromItsMenuSharesItsWatchLink()
        {
            using var app = AppSession.OnChannelHome();
            var video = Row(app, "kLsourdough");
            // The menu command records the row as ContextMenuItem; the share is then triggered by
            // passing that item to ItemLongPressedCommand.
            app.Run(() => VideosTab(app).ContextMenuCommand.Execute(video));
            app.Idle();

            var printed = Printed(app, () => VideosTab(app).ItemLongPressedCommand.Execute(VideosTab(app).ContextMenuItem));

            Assert.Contains("[share] " + video.Title + " https://www.youtube.com/watch?v=kLsourdough", printed);
            // The menu popup is closed once the share has run.
            Assert.Null(app.Popup.Page);
        }

        [Fact]
        public void RemovingAVideoFromTheAppKeepsItHiddenAfterARefresh()
        {
            using var app = AppSession.OnChannelHome();
            var video = Row(app, "kLknifeSkil");

            // Removal applies to the app only: after a refresh the row stays hidden, while the
            // server store still holds the video.
            app.Run(() => VideosTab(app).DeleteItemCommand.Execute(video));
            app.Idle();
            app.Run(() => VideosTab(app).RefreshCommand.Execute(null));
            // Settle waits for the refresh to reload the list from the server before the rows are
            // checked.
            app.Settle();

            app.Run(() => Assert.DoesNotContain(VideosTab(app).Items, v => v.YouTubeId == "kLknifeSkil"));
            Assert.Contains(app.Server.Store.Videos, v => v.Id == "kLknifeSkil");
        }

        [Fact]
        public void TappingAVideoOpensItsDetailsWithAllTabs()
        {
            using var app = AppSession.OnChannelHome();

            var page = OpenVideo(app, "kLpastaNite");

            // Opening a video sets App.Instance.ContextVideo, which the tab view models read from.
            Assert.Equal("kLpastaNite", App.Instance.ContextVideo.YouTubeId);
            // The video page has exactly these five tabs, in this order.
            Assert.Equal(new[] { "Best Practices", "Tags", "Thumbnails", "Promo Materials", "Videolytics" }, app.Run(() => page.Children.Select(p => p.Title).ToArray()));
        }

        [Fact]
        public void WatchOpensTheVideoOnYouTube()
        {
            using var app = AppSession.OnChannelHome();
            var page = OpenVideo(app, "kLpastaNite");

            var printed = Printed(app, () => page.ViewModel.WatchVideoCommand.Execute(null));

            Assert.Contains("[browser] https://www.youtube.com/watch?v=kLpastaNite", printed);
        }

        [Fact]
        public void TheBestPracticeCheckRunsEveryCheckOnOpen()
        {
            using var app = AppSession.OnChannelHome();

            // The checks run when the page opens, so the counts are already set without any
            // further command.
            var vm = OpenVideo(app, "kLsourdough").ViewModel.ViewModelForBestPractices;

            // All but Tags Length (the seeded tags are far from 300 characters) pass.
            Assert.Equal((9, 1), app.Run(() => (vm.SuccessResultCount, vm.FailureResultCount)));
            // The one failure counted above is the tags-length check.
            Assert.Equal(BestPracticeResultsTypes.Failed, vm.CheckTagsLengthResult);
            // The report can be sent even though one check failed.
            Assert.True(vm.CanSendReport);
        }

        [Fact]
        public void TheBestPracticeCheckFailsWhatTheVideoLacks()
        {
            using var app = AppSession.OnChannelHome();

            var vm = OpenVideo(app, "kLknifeSkil").ViewModel.ViewModelForBestPractices;

            // This video lacks captions, end screens, a high-resolution thumbnail and a playlist,
            // while its title length and its cards pass.
            var results = app.Run(() => new[] { vm.CheckHasCaptionsResult, vm.CheckHasEndScreensResult, vm.CheckHighResolutionThumbnailResult, vm.CheckInPlaylistResult, vm.CheckTitleLengthResult, vm.CheckHasCardsResult });
            Assert.Equal(new[] { BestPracticeResultsTypes.Failed, BestPracticeResultsTypes.Failed, BestPracticeResultsTypes.Failed, BestPracticeResultsTypes.Failed, BestPracticeResultsTypes.Success, BestPracticeResultsTypes.Success }, results);
        }

        [Fact]
        public void SendingTheBestPracticeReportEmailsItToTheUser()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenVideo(app, "kLsourdough").ViewModel.ViewModelForBestPractices;

            app.Run(() => vm.SendReportCommand.Execute(null));
            app.Idle();

            // Single fails if the report produced no mail or more than one.
            var mail = Assert.Single(app.Server.Store.Outbox);
            Assert.Equal("creator@example.com", mail.To);
            // 9 of 10 matches the counts the same video shows when it opens.
            Assert.Contains("Summary: <b>9</b> of <b>10</b> Successful (1 Failures)", mail.Html);
            Assert.Contains("an upgraded license is required", mail.Html);
        }

        [Fact]
        public async Task TheTagsTabShowsWhereTheVideoRanksForEachTag()
        {
            using var app = AppSession.OnChannelHome();
            var page = OpenTags(app, "kLsourdough");

            var video = App.Instance.ContextVideo;
            // Every tag of the video gets a rank above zero once the Tags tab has been opened.
            Assert.All(video.TagsList, t => Assert.True(t.TagRank > 0, t.TagValue));
            // The ranked chips appear in the same order as TagsList.
            Assert.Equal(video.TagsList.Select(t => t.TagValue), Chips(app, page, true));
            Assert.False(page.ViewModel.ShowNoTagsLink);
            // Ranks and their refresh date are also saved in local storage, not only on the
            // in-memory video.
            var saved = (await VideosService.GetLocalAsync()).Single(v => v.YouTubeId == "kLsourdough");
            Assert.NotNull(saved.DateTagRanksRefreshed);
            Assert.Equal(video.TagsList.Select(t => t.TagRank), saved.TagsList.Select(t => t.TagRank));
        }

        [Fact]
        public void TagRanksAreKeptForADayThroughAListRefresh()
        {
            using var app = AppSession.OnChannelHome();
            OpenVideo(app, "kLsourdough");
            // Keeps the time the ranks were set when the video opened, for comparison after the
            // list refresh.
            var ranked = App.Instance.ContextVideo.DateTagRanksRefreshed;
            app.Run(() => app.Activity.OnBackPressed());
            app.Idle();
            app.Run(() => VideosTab(app).RefreshCommand.Execute(null));
            app.Settle();

            var row = Row(app, "kLsourdough");
            // An unchanged timestamp shows that the refresh reused the stored ranks instead of
            // ranking the tags again.
            Assert.Equal(ranked, row.DateTagRanksRefreshed);
            Assert.All(row.TagsList, t => Assert.True(t.TagRank > 0, t.TagValue));
        }

        [Theory]
        [InlineData("easy sourdough", 1)]
        [InlineData("sourdough bread", 2)]
        [InlineData("knife skills", 0)]
        public async Task ATagsRankIsTheVideosPlaceAmongTheSearchResults(string tag, int rank)
        {
            // A plain session is enough here because the service is called directly, without any
            // page.
            using var app = AppSession.Start();

            // Rank 0 is returned for a tag whose search results do not contain the video, as with
            // "knife skills".
            Assert.Equal(rank, await VideoTagsService.GetTagRank("kLsourdough", tag));
        }

        [Fact]
        public void AddingAndRemovingTagsOnTheVideoSavesThemOnYouTube()
        {
            using var app = AppSession.OnChannelHome();
            var page = OpenVideo(app, "kLdraftPriv");
            var vm = page.ViewModel.ViewModelForVideoTags;

            app.Run(() =>
            {
                page.CurrentPage = page.Children.Single(p => p is VideoTagsPage);
                // The add, the chip's remove tap and Saved all run in one UI call, so Saved sees
                // both edits together.
                vm.IsAddingNewKeyword = true;
                vm.KeywordText = "pizza dough";
                vm.AddKeywordCommand.Execute(null);
                var chip = page.CurrentPage.Descendants().OfType<TagView>().Single(t => ((Tag)t.BindingContext).TagValue == "sourdough pizza");
                ((TapGestureRecognizer)chip.TagRemoveImg.GestureRecognizers.Single()).Command.Execute(null);
                vm.Saved();
            });
            app.Idle();

            // The expected list shows that "sourdough pizza" was this video's only tag before the
            // edit.
            Assert.Equal(new[] { "pizza dough" }, app.Server.Store.Videos.Single(v => v.Id == "kLdraftPriv").Tags);
            Assert.Equal(new[] { "pizza dough" }, App.Instance.ContextVideo.TagsList.Select(t => t.TagValue));
        }

        [Fact]
        public void SavingTagsWithoutANetworkSaysSoAndKeepsTheEdit()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenTags(app, "kLdraftPriv").ViewModel;
            // Saving is attempted with the connection off.
            app.Run(() => ConnectivityManager.SetConnected(false));
            try
            {
                app.Run(() =>
                {
                    vm.KeywordText = "pizza dough";
                    vm.AddKeywordCommand.Execute(null);
                    vm.Saved();
                });
                app.Idle();
            }
            finally
            {
                // Connectivity is turned back on in finally, even if the save throws.
                app.Run(() => ConnectivityManager.SetConnected(true));
            }

            // The offline message is shown in a MessageView inside the popup.
            Assert.StartsWith("Your device is currently not connected to the internet.", app.Run(() => ((MessageView)((Popup)app.Popup.Page).PopupContent).Message));
            // The busy flag is cleared and the edit is still marked unsaved, so the user can save
            // again once online.
            Assert.False(app.Run(() => vm.IsBusy));
            Assert.True(app.Run(() => vm.IsEdited));
            Assert.DoesNotContain("pizza dough", app.Server.Store.Videos.Single(v => v.Id == "kLdraftPriv").Tags);
        }

        /// <summary>
        /// Remove a tag and save, put it back and save, add another and save: the tag put back stays.
        /// </summary>
        [Fact]
        public void ATagRemovedAndSavedIsNotDeletedAgainByTheNextSave()
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenTags(app, "kLdraftPriv").ViewModel;
            // Applies one edit and then saves, with the wait after each save so that saves follow
            // one another.
            void SaveAfter(Action edit)
            {
                app.Run(() =>
                {
                    edit();
                    vm.Saved();
                });
                app.Idle();
            }
            void Add(string tag)
            {
                vm.KeywordText = tag;
                vm.AddKeywordCommand.Execute(null);
            }

            // Three separate saves: the second must not remove the tag again even though the first
            // save removed it.
            SaveAfter(() => vm.RemoveTag(App.Instance.ContextVideo.TagsList.Single(t => t.TagValue == "sourdough pizza")));
            SaveAfter(() => Add("sourdough pizza"));
            SaveAfter(() => Add("pizza dough"));

            // The re-added tag keeps its place before the tag added after it.
            Assert.Equal(new[] { "sourdough pizza", "pizza dough" }, app.Server.Store.Videos.Single(v => v.Id == "kLdraftPriv").Tags);
        }

        [Fact]
        public void CopyingASuggestedTagToTheVideoAddsItOnYouTube()
        {
            using var app = AppSession.OnChannelHome();
            // SUGGEST on the Tags tab opens the suggested-tags list.
            Tap(app, OpenTags(app, "kLsourdough"), "SUGGEST");
            var vm = app.Run(() => app.Page<SuggestedTagsListPage>().ViewModel);

            app.Run(() =>
            {
                vm.ItemSelectedCommand.Execute(vm.Items.Single(t => t.TagValue == "no knead bread"));
                // After a tag is selected, the first footer button opens the copy popup.
                vm.FooterButton1Command.Execute(null);
            });
            app.Idle();
            // Copying from the popup is what sends the tag to the video on the server.
            app.Run(() => ((CopyTagsPopup)app.Popup.Page).ViewModel.CopyToVideoCommand.Execute(null));
            app.Idle();

            Assert.Contains("no knead bread", app.Server.Store.Videos.Single(v => v.Id == "kLsourdough").Tags);
        }

        [Fact]
        public void ReopeningSuggestedTagsStartsWithNoTagSelected()
        {
            using var app = AppSession.OnChannelHome();
            var tags = OpenTags(app, "kLsourdough");
            Tap(app, tags, "SUGGEST");
            var vm = app.Run(() => app.Page<SuggestedTagsListPage>().ViewModel);
            // One tag is selected before going back, so the reopened list can show whether the
            // selection was kept.
            app.Run(() => vm.ItemSelectedCommand.Execute(vm.Items.Single(t => t.TagValue == "no knead bread")));
            Back(app);

            Tap(app, tags, "SUGGEST");

            vm = app.Run(() => app.Page<SuggestedTagsListPage>().ViewModel);
            // Reopening starts fresh: nothing selected, and the footer button says so.
            app.Run(() => Assert.Equal((0, "NO TAGS SELECTED"), (vm.SelectedItemsCount, vm.FooterButton1Text)));
        }

        /// <summary>
        /// After another video's tag list: ADD a tag, rename one, delete the renamed one; the Tags tab shows the result.
        /// </summary>
        [Fact]
        public void AddingRenamingAndDeletingTagsOneAtATimeSavesThemOnYouTube()
        {
            using var app = AppSession.OnChannelHome();
            // Another video's tag list is opened first; the two Backs return from the tag list and
            // then from that video page to the Videos tab.
            Tap(app, OpenTags(app, "kLpastaNite"), "Edit Tags");
            Back(app);
            Back(app);
            var tags = OpenTags(app, "kLknifeSkil");
            Tap(app, tags, "Edit Tags");
            var list = app.Run(() => app.Page<TagsListPage>().ViewModel);

            // ADD opens the tag edit page for a new tag.
            Tap(app, app.Run(() => app.Page<TagsListPage>()), "ADD");
            SaveTag(app, "knife sharpening");
            // Selecting an existing tag opens it for editing, and the save renames it.
            app.Run(() => list.ItemSelectedCommand.Execute(list.Items.Single(t => t.TagValue == "chef knife")));
            app.Idle();
            SaveTag(app, "chef knives");
            // The renamed tag is deleted, so neither "chef knife" nor "chef knives" is left.
            app.Run(() => list.DeleteItemCommand.Execute(list.Items.Single(t => t.TagValue == "chef knives")));
            app.Idle();
            // Back returns to the Tags tab, whose chips are checked below.
            Back(app);

            // On the server the new tag is appended after the original tags that remain.
            var expected = new[] { "knife skills", "how to chop onions", "kitchen basics", "knife sharpening" };
            Assert.Equal(expected, app.Server.Store.Videos.Single(v => v.Id == "kLknifeSkil").Tags);
            // The tag list shows the same tags sorted alphabetically.
            Assert.Equal(expected.OrderBy(t => t), app.Run(() => list.Items.Select(t => t.TagValue).ToList()));
            // The chips are compared ignoring order, since ranked and unranked groups may split
            // them.
            Assert.Equal(expected.OrderBy(t => t), Chips(app, tags).OrderBy(t => t));
        }

        [Theory]
        [InlineData(488, "abcd", true)]
        [InlineData(488, "abcde", false)]
        [InlineData(493, "BAKING", true)]
        [InlineData(484, "ab cd ef", false)]
        public void AVideosTagsMayNotExceedYouTubes500Characters(int filler, string added, bool allowed)
        {
            // "baking," and the filler tag: 7 + filler characters, then a comma before the added tag.
            var video = new Video();
            video.TagsList.Add(new VideoTag(video.Id, "baking", 0));
            video.TagsList.Add(new VideoTag(video.Id, new string('x', filler), 0));

            // With 488 filler characters: 7 + 488 + 1 + 4 ("abcd") = 500, which is allowed, and
            // "abcde" gives 501, which is refused. With 493 filler the tags already reach 500, yet
            // "BAKING", which matches "baking" apart from case, is allowed. "ab cd ef" brings 484
            // up to exactly 500 by length, yet it is refused, so the tag with spaces counts for
            // more than its eight characters.
            Assert.Equal(allowed, video.CanAddTags(new List<string> { added }, out var reason));
            // A reason is given exactly when the tag is refused.
            Assert.Equal(allowed, reason == null);
        }

        [Fact]
        public void TheThumbnailsTabScoresSavedThumbnailsAgainstTheCurrentOne()
        {
            using var app = AppSession.OnChannelHome();
            var candidate = Analysed(app, "kLsourdough");

            var vm = OpenThumbnails(app, "kLsourdough");

            var rows = app.Run(() => vm.ThumbnailAnalyzers.ToList());
            // Two rows: the video's current thumbnail and the saved candidate.
            Assert.Equal(2, rows.Count);
            Assert.Equal(" Current Thumbnail", rows.Single(r => r.IsCurrent).StringScore);
            // The current score is computed from the 480x360 picture of the video, matching the
            // thumbnail the stub serves.
            var current = Images.Heatmap(Images.Picture(480, 360, "kLsourdough")).Score;
            // The candidate is labelled an improvement or less effective depending on whether it
            // scores above the current thumbnail.
            Assert.EndsWith(candidate.Score > current ? "% Improvement" : "% Less Effective", rows.Single(r => r.Id == "candidate").StringScore);
            // Exactly one row is marked Recommended.
            Assert.Single(rows, r => r.HighRank == "Recommended");
            app.Run(() => vm.ShowHeatmapCommand.Execute(null));
            app.Idle();
            // After the toggle, the button label offers to show the heatmaps again.
            Assert.Equal("Show Heatmaps", vm.ShowHeatMap);
        }

        [Theory]
        [InlineData(1920, 1080, true)]
        [InlineData(1280, 720, false)]
        public void ScoringAPickedThumbnailNeedsA1920x1080Image(int width, int height, bool scored)
        {
            using var app = AppSession.OnChannelHome();
            var vm = OpenThumbnails(app, "kLsourdough");
            // The test writes the photo into the device directory given by ELROTRA_DEVICE_DIR.
            var photo = Path.Combine(Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR"), "picked.jpg");
            File.WriteAllBytes(photo, Images.Picture(width, height, "picked"));
            // ELROTRA_PICK_PHOTO names the file the photo picker returns when
            // AddNewThumbnailCommand runs.
            Environment.SetEnvironmentVariable("ELROTRA_PICK_PHOTO", photo);
            try
            {
                app.Run(() => vm.AddNewThumbnailCommand.Execute(null));
                app.Idle();
            }
            finally
            {
                // Cleared in finally so that later picks in the same process do not return this
                // file.
                Environment.SetEnvironmentVariable("ELROTRA_PICK_PHOTO", null);
            }

            Assert.Equal(scored, app.Server.Store.Thumbnails.Any(t => t.VideoId == "kLsourdough"));
            Assert.Equal(scored ? 2 : 1, app.Run(() => vm.ThumbnailAnalyzers.Count));
            // A 1280x720 image is not stored and shows a popup with this text; a scored image
            // shows no DeletePopup, so the value is null.
            Assert.Equal(scored ? null : "Thumbnail Image Needs ", app.Run(() => (app.Popup.Page as DeletePopup)?.ViewModel.MainText));
        }

        [Fact]
        public void DeletingASavedThumbnailRemovesItsAnalysis()
        {
            using var app = AppSession.OnChannelHome();
            Analysed(app, "kLsourdough");
            var vm = OpenThumbnails(app, "kLsourdough");

            // Deleting only opens a confirmation popup; its second button confirms.
            app.Run(() => vm.DeleteHeatMapCommand.Execute(vm.ThumbnailAnalyzers.Single(r => r.Id == "candidate")));
            app.Idle();
            app.Run(() => ((DeletePopup)app.Popup.Page).ViewModel.PopupButton2TapCommand.Execute(null));
            app.Settle();

            // Confirming removes the analysis from the server, leaving only the current
            // thumbnail's row.
            Assert.Empty(app.Server.Store.Thumbnails);
            Assert.Equal(new[] { "current" }, app.Run(() => vm.ThumbnailAnalyzers.Select(r => r.Id).ToArray()));
        }

        [Fact]
        public void CopyingTheVideoTagsPutsThemOnTheClipboard()
        {
            using var app = AppSession.OnChannelHome();
            var page = OpenVideo(app, "kLsourdough");

            // The command parameter "Tags" selects what gets copied.
            app.Run(() => ((PromoMaterialsPage)page.Children.Single(p => p is PromoMaterialsPage)).ViewModel.CopyCommand.Execute("Tags"));
            app.Idle();

            // The clipboard holds the server's tags joined by commas, with no spaces.
            Assert.Equal(string.Join(",", app.Server.Store.Videos.Single(v => v.Id == "kLsourdough").Tags), Xamarin.Essentials.Clipboard.Text);
        }

        [Fact]
        public void SavingTheThumbnailPutsItInThePhotos()
        {
            using var app = AppSession.OnChannelHome();
            var page = OpenVideo(app, "kLsourdough");

            app.Run(() => ((PromoMaterialsPage)page.Children.Single(p => p is PromoMaterialsPage)).ViewModel.SaveThumbnailCommand.Execute(null));
            app.Idle();

            // The file name is the video's title followed by "_Thumbnail.png", under Pictures in
            // the device directory.
            var file = Path.Combine(Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR"), "Pictures", "Easy Sourdough Bread for Beginners_Thumbnail.png");
            // The saved bytes equal the 480x360 picture served for this video.
            Assert.Equal(Images.Picture(480, 360, "kLsourdough"), File.ReadAllBytes(file));
        }

        [Fact]
        public void VideolyticsShowTheVideosFigures()
        {
            using var app = AppSession.OnChannelHome();

            var vm = OpenVideo(app, "kLsourdough").ViewModel.ViewModelForVideolytics;

            app.Run(() =>
            {
                // These strings follow from this video's seeded figures, so changing the seed data
                // changes them.
                Assert.Equal("About 1 Comment or Like per 22.9 Views", vm.EngagementRateString);
                Assert.Equal("Liked much more than Disliked", vm.LikeRatioString);
                Assert.Equal((2, 4, 16070m), (vm.TagsInTitle, vm.TagsInDescription, vm.ViewsPerComment));
                Assert.Contains("34.2", vm.PercentOfChannelViews);
            });
        }
    }
}
