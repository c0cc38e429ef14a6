/*
 * Central static navigation for the app. It keeps CurrentNavigationPage, the navigation page that
 * regular pages are pushed onto, and a per-type page cache in Pages that GetPage reuses. Each
 * NavigateTo method gets a page from GetPage and loads or fills its view model. It then either
 * pushes the page through Navigate or replaces the app's main page through SetMainPage. Root
 * methods such as the channel home and channels list create a new BaseNavigationPage first, so
 * pushing methods depend on one of them having run. Popups go through the popup navigation service
 * on the main thread. The static constructor subscribes to app-launch and authorization messages
 * that redirect to login or channel selection.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    public static class NavigationHelper
    {
        /// <summary>
        /// Must be set by a root navigation before Navigate is used, since Navigate pushes onto it.
        /// GetPage also hands it to every IBasePage it returns.
        /// </summary>
        public static BaseNavigationPage CurrentNavigationPage { get; set; }
        /// <summary>
        /// Cache of page instances, at most one per exact type, filled by GetPage when cache is
        /// true. It is cleared when a caller passes flushCache.
        /// </summary>
        public static List<Page> Pages { get; private set; } = new List<Page>();

        /// <summary>
        /// Runs once, on first use of NavigationHelper, so these subscriptions exist only after
        /// something has touched the class.
        /// </summary>
        static NavigationHelper()
        {
            MessagingCenter.Subscribe<Object>(MessagingCenterHelper.MessagingObject, MessagingCenterKeys.AppLaunched.ToString(), (sender) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // A missing or empty-Guid context user means nobody is signed in, so
                        // launch goes to login. Otherwise it goes to channel selection with
                        // forceReauth set.
                        if (ApplicationSettings.ContextUserId == null || ApplicationSettings.ContextUserId.Value == Guid.Empty)
                        {
                            NavigateToLoginPage();
                        }
                        else
                        {
                            NavigateToChannelsListPage(true);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e, true);
                    }
                });
            });

            // A user or channel no longer authenticated with the server means signing in again.
            foreach (var key in new[] { MessagingCenterKeys.Unauthorized, MessagingCenterKeys.OAuthException })
            MessagingCenter.Subscribe<Object>(MessagingCenterHelper.MessagingObject, key.ToString(), (sender) =>
            {
                // Handlers run on the main thread because they replace the main page.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // The context user is changed before the login page is shown, and awaited
                        // so login does not appear first.
                        await App.Instance.ChangeContextUser();
                        NavigateToLoginPage();
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, true);
                    }
                });
            });

        }

        /// <summary>
        /// Handles hardware back button behavior.
        /// </summary>
        public static async Task<bool> BackPressed()
        {
            // Open popups are closed before any page is popped. The root page is never popped:
            // false leaves the platform's default back handling to the caller.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance?.PopupStack?.Count > 0)
            {
                // Any open popup counts, not only message popups.
                await PopPopupAsync();
            }
            else if (CurrentNavigationPage?.Navigation?.NavigationStack?.Count > 1)
            {
                await PopAsync();
            }
            else
            {
                return false;
            }

            return true;
        }

        public static async Task NavigateToCannedResponseEditPage(CannedResponse cannedResponse)
        {
            // Not cached, so a new edit page is created unless an instance of the type is already
            // in Pages. The title then depends on whether the item is new.
            var page = GetPage<CannedResponseEditPage>(false);
            if (cannedResponse.IsNew)
            {
                page.ViewModel.Title = "Add Canned Response";
            }
            else
            {
                page.ViewModel.Title = "Edit Canned Response";
            }
            page.ViewModel.Item = cannedResponse;
            await Navigate(page, "CannedResponseEdit");
        }

        public static async Task<CannedResponseSelectPage> NavigateToCannedResponseSelectPage()
        {
            // Loaded before it is pushed. The page is returned so the caller can read what the
            // user selects on it.
            var page = GetPage<CannedResponseSelectPage>();
            await page.ViewModel.LoadViewModel(true);
            await Navigate(page, "CannedResponseSelect");
            return page;
        }

        public static async Task NavigateToCannedResponsesListPage()
        {
            var page = GetPage<CannedResponsesListPage>();
            await page.ViewModel.LoadViewModel(true);
            await Navigate(page, "CannedResponsesList");
        }

        public static void NavigateToChannelHomePage()
        {
            // flushCache disposes every cached IDisposable page and empties Pages, so a channel
            // home starts with no page kept from before.
            var channelHomePage = GetPage<ChannelHomePage>(true, true);
            // A new navigation root. GetPage gave the page the previous CurrentNavigationPage, so
            // the next line points it at this one.
            CurrentNavigationPage = new BaseNavigationPage(channelHomePage);
            channelHomePage.BaseNavigationPage = CurrentNavigationPage;
            // Shows the icon on this root navigation page for the channel home page.
            CurrentNavigationPage.ShowIcon(true, channelHomePage);
            channelHomePage.ViewModel.LoadViewModel();
            SetMainPage(CurrentNavigationPage, "ChannelHome");
        }

        /// <summary>
        /// async void, so callers continue before loading finishes. The main page is swapped only
        /// after the view model has loaded.
        /// </summary>
        public static async void NavigateToChannelsListPage(bool forceReauth = false)
        {
            var user = App.Instance.ContextUser;
            // Without a context user there is no channel list to show, so the user is sent to
            // login and an error is logged.
            if (user != null)
            {
                var channelsListPage = GetPage<ChannelsListPage>();
                CurrentNavigationPage = new BaseNavigationPage(channelsListPage);
                channelsListPage.BaseNavigationPage = CurrentNavigationPage;
                await channelsListPage.ViewModel.LoadViewModel(true);
                // PageUser and ForceReauth are set after LoadViewModel completes, so the load does
                // not see them.
                channelsListPage.ViewModel.PageUser = user;
                channelsListPage.ViewModel.ForceReauth = forceReauth;
                SetMainPage(CurrentNavigationPage, "ChannelsList");
            }
            else
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, "No context user, navigating to login.");
                NavigateToLoginPage();
            }
        }

        public static async Task NavigateToCommentReplyPage(Comment comment, CannedResponse cannedResponse = null)
        {
            var page = GetPage<CommentReplyPage>();
            page.ViewModel.Item = comment;
            page.ViewModel.LoadViewModel(cannedResponse);
            await Navigate(page, "CommentReply");
        }

        public static async Task NavigateToFeedbackPage()
        {
            var page = GetPage<FeedbackPage>();
            page.ViewModel.LoadViewModel();
            await Navigate(page, "Feedback");
        }

        public static void NavigateToLoginPage()
        {
            var page = GetPage<LoginPage>();
            page.ViewModel.LoadViewModel();
            SetMainPage(page, "Login");
        }

        public static async Task NavigateToMilestonePage(Milestone milestone)
        {
            // Uncached, like the edit pages. The milestone is assigned before the push.
            var page = GetPage<MilestonePage>(false);
            page.ViewModel.Item = milestone;
            await Navigate(page, "Milestone");
        }

        public static void NavigateToStartPage(bool whatsNewShown = false)
        {
            // Order matters: welcome on first launch, then what's new after an update that has new
            // features (unless the what's new page is going on), then login, then channel choice,
            // then channel home.
            if (VersionTracking.IsFirstLaunchEver)
            {
                NavigateToWelcomePage();
            }
            else if (!whatsNewShown && !VersionTracking.IsFirstLaunchEver && VersionTracking.IsFirstLaunchForCurrentVersion && FeaturesService.HasNewFeatures())
            {
                NavigateToWhatsNewPage();
            }
            else if (ApplicationSettings.ContextUserId == null || ApplicationSettings.ContextUserId.Value == Guid.Empty)
            {
                NavigateToLoginPage();
            }
            else if (ApplicationSettings.ContextChannelId == null)
            {
                NavigateToChannelsListPage();
            }
            else
            {
                NavigateToChannelHomePage();
            }
        }

        public static async Task NavigateToSuggestedTagsPage()
        {
            var page = GetPage<SuggestedTagsListPage>();
            // The cast calls the page's own load, not the base LoadViewModel(bool).
            ((BasePageViewModel)page.ViewModel).LoadViewModel();
            await Navigate(page, "SuggestedTags");
        }

        public static async Task NavigateToTagEditPage(VideoTag tag)
        {
            var page = GetPage<TagEditPage>(false);
            if (tag.IsNew)
            {
                page.ViewModel.Title = "Add Tag";
            }
            else
            {
                page.ViewModel.Title = "Edit Tag";
            }
            page.ViewModel.Item = tag;
            await Navigate(page, "TagEdit");
        }

        public static async Task NavigateToTagExplorerPage(string tag = null, VideoTagsPageViewModel videoTagsVM = null)
        {
            var page = GetPage<TagExplorerPage>();
            // The tag pages' view model is handed to the explorer whether or not a search tag is
            // given. A non-blank tag loads and searches at once.
            page.ViewModel._videoTagsPageViewModel = videoTagsVM;
            if (!string.IsNullOrWhiteSpace(tag))
            {
                page.ViewModel._videoTagsPageViewModel = videoTagsVM;
                page.ViewModel.LoadViewModelAndSearch(tag);
            }
            else
            {
                page.ViewModel.LoadViewModel();
            }
            await Navigate(page, "TagExplorer");
        }

        public static async Task NavigateToTagListEditPage(TagList tagList)
        {
            var page = GetPage<TagListEditPage>(false);
            if (tagList.IsNew)
            {
                page.ViewModel.Title = "Add Tag List";
            }
            else
            {
                page.ViewModel.Title = "Edit Tag List";
            }
            page.ViewModel.Item = tagList;
            await Navigate(page, "TagListEdit");
        }

        public static async Task<TagListSelectPage> NavigateToTagListSelectPage()
        {
            var page = GetPage<TagListSelectPage>();
            await page.ViewModel.LoadViewModel(true);
            await Navigate(page, "TagListSelect");
            return page;
        }

        public static async Task NavigateToTagListsListPage()
        {
            var page = GetPage<TagListsListPage>();
            await page.ViewModel.LoadViewModel(true);
            await Navigate(page, "TagListsList");
        }

        public static async Task NavigateToTagsListPage()
        {
            var page = GetPage<TagsListPage>();
            // The cast calls the page's own load, not the base LoadViewModel(bool).
            ((BasePageViewModel)page.ViewModel).LoadViewModel();
            await Navigate(page, "TagsList");
        }

        public static async Task NavigateToUpgradePage()
        {
            var page = GetPage<UpgradePage>();
            page.ViewModel.LoadViewModel();
            await Navigate(page, "Upgrade");
        }

        public static async Task NavigateToVideoHomePage()
        {
            var page = GetPage<VideoHomePage>();
            page.BaseNavigationPage = CurrentNavigationPage;
            page.ViewModel.LoadViewModel();
            await Navigate(page, "VideoHome");
        }

        public static async Task NavigateToTopicEditPage(Topic topic)
        {
            var page = GetPage<TopicEditPage>(false);
            if (topic.IsNew)
            {
                page.ViewModel.Title = "Add Topic";
            }
            else
            {
                page.ViewModel.Title = "Edit Topic";
            }
            page.ViewModel.Item = topic;
            await Navigate(page, "TopicEdit");
        }

        public static async Task NavigateToTopicsListPage()
        {
            var page = GetPage<TopicsListPage>();
            await page.ViewModel.LoadViewModel(true);
            await Navigate(page, "TopicsList");
        }

        public static async Task NavigateToWebViewPage(string pageTitle, string url)
        {
            var page = GetPage<WebPage>();
            page.ViewModel.LoadViewModel(pageTitle, url);
            await Navigate(page, "WebView");
        }

        public static void NavigateToWelcomePage()
        {
            SetMainPage(GetPage<WelcomePage>(false), "Welcome");
        }

        /// <summary>
        /// Builds its own navigation root without an icon. Like the channels list, it sets the main
        /// page only after the async load, and callers cannot await it.
        /// </summary>
        public static async void NavigateToWhatsNewPage()
        {
            var page = GetPage<WhatsNewPage>(false);
            CurrentNavigationPage = new BaseNavigationPage(page) { IconImageSource = null };
            page.BaseNavigationPage = CurrentNavigationPage;
            await page.ViewModel.LoadViewModel(true);
            SetMainPage(CurrentNavigationPage, "WhatsNew");
        }

        /// <summary>
        /// Pop all popups from the popup navigation stack.
        /// </summary>
        public static async Task PopAllPopupsAsync()
        {
            // Runs on the main thread and logs any failure instead of throwing.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    var popupStack = Rg.Plugins.Popup.Services.PopupNavigation.Instance?.PopupStack;

                    if (popupStack.Any())
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                }
            });
        }

        /// <summary>
        /// Pop from the current navigation stack.
        /// </summary>
        public static async Task PopAsync()
        {
            // BeginInvokeOnMainThread does not wait for the async lambda, so the completion source
            // is what lets this method return only after the pop has finished or failed.
            var result = new TaskCompletionSource<bool>();
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Pops CurrentNavigationPage, so a root navigation must exist.
                    await CurrentNavigationPage.PopAsync();
                    result.SetResult(true);
                }
                catch (Exception e)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                    result.SetResult(false);
                }
            });

            await result.Task;
        }

        /// <summary>
        /// Pop the first popup from the popup stack.
        /// </summary>
        public static async Task PopPopupAsync()
        {
            try
            {
                // Pops only when the stack holds something, so an empty stack is a no-op. Errors
                // from the pop or the dispatch are logged, not thrown.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                    }
                });
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }

        /// <summary>
        /// Push a popup page onto the popup stack.
        /// </summary>
        /// <param name="page">Page.</param>
        public static async Task PushPopupAsync(PopupPage page)
        {
            // Builds the label for the recent-page log: the message text for a message popup,
            // otherwise the content's type, or "NULL" when there is none.
            string typeOfPage = page.GetType().ToString();
            if (page is UI.Popup)
            {
                var _page = page as UI.Popup;
                typeOfPage = _page.PopupContent is MessageView ? "MessageView:" + (_page.PopupContent as MessageView).Message : _page.PopupContent?.GetType().ToString() ?? "NULL";
            }

            try
            {
                MobileError.AddRecentPage("Popup:" + typeOfPage);
                var result = new TaskCompletionSource<bool>();
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        var popupStack = Rg.Plugins.Popup.Services.PopupNavigation.Instance?.PopupStack;
                        // A page already on the popup stack is not pushed a second time, and the
                        // method still completes normally.
                        if (popupStack != null && !popupStack.Contains(page))
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);
                            if (page is BasePopupPage)
                            {
                                // For a BasePopupPage, the returned task completes only after that
                                // popup has closed, not just after it was shown.
                                await(page as BasePopupPage).PopupClosedTask;
                            }
                        }
                        result.SetResult(true);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name + "Loc:1", e);
                        result.SetResult(false);
                    }
                });

                // Waits for the main-thread work, because BeginInvokeOnMainThread returns before
                // it runs.
                await result.Task;
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name + "Loc:2", e);
            }
        }

        /// <summary>
        /// Gets a page.
        /// </summary>
        /// <returns>The page.</returns>
        /// <param name="cache">If set to <c>true</c> keep the page in the cache.</param>
        /// <param name="flushCache">If set to <c>true</c> flush cache.</param>
        public static T GetPage<T>(bool cache = true, bool flushCache = false) where T : Page
        {
            // Lookup ignores the cache flag: a cached instance of T is returned even when cache is
            // false. The flag only decides whether a newly created page is added.
            Page page;

            if (flushCache)
            {
                // Pages that implement IDisposable are disposed before the cache is emptied.
                // Others are just dropped.
                foreach (var p in Pages.Where(p => p is IDisposable))
                {
                    ((IDisposable)p).Dispose();
                }

                Pages.Clear();
            }

            // Matches the exact runtime type, so a cached subclass is not returned for its base
            // type.
            page = Pages.FirstOrDefault(p => p.GetType() == typeof(T));

            if (page != null && Device.RuntimePlatform == Device.iOS)
            {
                // iOS likes to freeze when navigating to previously visited list pages, so remove our
                // previous instance of an ListItemViewModel and create a new one to replace it on the page.
                var viewModel = page.GetType().GetProperty("ViewModel").GetValue(page, null) as BasePageViewModel;
                // The old instance leaves the cache. A new one is created below and cached again
                // only if cache is true.
                if (viewModel != null && viewModel.IsListPageViewModel)
                {
                    Pages.Remove(page);
                    page = null;
                }
            }


            if (page == null)
            {
                // Requires a public parameterless constructor on T.
                page = Activator.CreateInstance<T>();

                if (cache)
                {
                    Pages.Add(page);
                }
            }

            // Every IBasePage gets the current navigation page at hand-out, including cached ones,
            // so it follows the latest root.
            if (page is IBasePage)
            {
                (page as IBasePage).BaseNavigationPage = CurrentNavigationPage;
            }

            return page as T;
        }

        private static async Task Navigate(Page page, string pageForLogging)
        {
            try
            {
                // The page name is recorded before the push. A failed push is logged and
                // swallowed, so callers cannot tell it failed.
                MobileError.AddRecentPage("Navigate:" + pageForLogging);
                await CurrentNavigationPage.PushAsync(page);
            }
            catch (Exception e)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
            }
        }

        private static void SetMainPage(Page page, string pageForLogging)
        {
            // While the app is in the background the main page is left unchanged, except on iOS.
            // In that case nothing is logged to the recent-page list either.
            if (!App.Instance.IsInBackground || Device.RuntimePlatform == Device.iOS)
            {
                try
                {
                    MobileError.AddRecentPage(pageForLogging);
                    App.Instance.MainPage = page;
                }
                catch (Exception e)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                }
            }
        }
    }
}
