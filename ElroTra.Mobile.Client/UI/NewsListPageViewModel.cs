/*
 * Shows a list of news items that the base list class loads from local storage and a remote fetch.
 * The items are filtered by per-source settings and sorted newest first. A remote fetch also
 * counts the fetched items not already listed and passes that count to the badge. Tapping an item
 * opens it in a web view page, a long press shares it, and a filter popup changes the sources.
 * Each handler sets its command to null while it runs and restores it in finally, even after an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class NewsListPageViewModel : BaseListPageViewModel<NewsItem>
    {
        public override bool IsSortable => true;

        public NewsListPageViewModel() : base()
        {
            ContextMenuView = new NewsContextMenuView(this);

            ItemLongPressedCommand = new Command<NewsItem>(ShareItem);
            ItemSelectedCommand = new Command<NewsItem>(ViewItem);

            EmptyPanelNote = "No news available, please check back later.";
            EmptyPanelTip = "TIP: Click the filter button to add more news sources.";
            PrimaryLoadingText = "Loading news...";

            ShowFilterCommand = new Command(ShowFilter);

            RefreshCommand = new Command(Refresh);
        }

        protected override async Task<List<NewsItem>> GetLocalItems()
        {
            // Passes 50 to the local read. Because of ConfigureAwait(false), the code after the
            // await may run off the UI thread.
            return await NewsService.GetLocalAsync(50).ConfigureAwait(false);
        }

        protected override async Task<List<NewsItem>> GetRemoteItems()
        {
            GetRemoteResult<NewsItem> result = await NewsService.GetRemoteAsync().ConfigureAwait(false);

            if (result != null)
            {
                List<NewsItem> newItems = result.NewItems ?? new List<NewsItem>();
                // Drops new items whose YouTubeId matches an item already in Items, so the badge
                // counts only unseen items. For example, 5 new items with 2 already listed gives a
                // badge of 3. When NewItems is not null, the result's own list is changed.
                newItems.RemoveAll(n => Items.Any(i => i.YouTubeId == n.YouTubeId));
                await UpdateBadge(newItems.Count);
            }

            // If the fetch returned nothing, this passes null rather than an empty list.
            return result?.Items;
        }

        protected override List<NewsItem> ProcessItems(List<NewsItem> items)
        {
            // When the settings are null, no source is filtered out. Each false flag removes that
            // source's items from the list in place, and the same list is returned.
            Setting contextNewsSettings = ApplicationSettings.ContextChannelSettings;

            if (contextNewsSettings != null)
            {
                if (!contextNewsSettings.News_ShowYouTubeCreatorsBlog)
                    items.RemoveAll(n => n.Source == NewsSourceTypes.YouTubeCreatorsBlog);

                if (!contextNewsSettings.News_ShowElroTraBlog)
                    items.RemoveAll(n => n.Source == NewsSourceTypes.ElroTraBlog);

                if (!contextNewsSettings.News_ShowTheVideoInk)
                    items.RemoveAll(n => n.Source == NewsSourceTypes.TheVideoInk);

                if (!contextNewsSettings.News_ShowTubeFilter)
                    items.RemoveAll(n => n.Source == NewsSourceTypes.TubeFilter);

                if (!contextNewsSettings.News_ShowTubularInsights)
                    items.RemoveAll(n => n.Source == NewsSourceTypes.TubularInsights);

                if (!contextNewsSettings.News_ShowWeAreTheUnicorns)
                    items.RemoveAll(n => n.Source == NewsSourceTypes.WeTheUnicorns);
            }

            return items;
        }

        private async void ShareItem(NewsItem item)
        {
            try
            {
                //Prevent from being clicked again
                ItemLongPressedCommand = null;

                await NavigationHelper.PopAllPopupsAsync();

                await Share.RequestAsync(new ShareTextRequest
                {
                    Uri = item.Url,
                    Title = item.Title
                });

                EventTracker.TrackEvent(MobileActionTypes.Channel_Home_SharedUrl);
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, true, "");
            }
            finally
            {
                // Restored in finally so a failed share or pop does not leave long press disabled.
                ItemLongPressedCommand = new Command<NewsItem>(ShareItem);
            }
        }

        private async void ShowFilter()
        {
            try
            {
                //Prevent from being clicked again
                ShowFilterCommand = null;

                FilterPopup = new Popup
                {
                    PopupContent = new NewsFilterView()
                };

                FilterPopup.ViewModel.PopupButton1IsVisible = true;
                FilterPopup.ViewModel.PopupButton1Text = "Done   ";
                // The Done button hands the popup content to FilterDialogClosed as an IFilterView.
                // NewsFilterView is the content set above.
                FilterPopup.ViewModel.PopupButton1TapCommand = new Command(async (cmd) =>
                {
                    await FilterDialogClosed((IFilterView)FilterPopup.PopupContent);
                });

                await NavigationHelper.PushPopupAsync(FilterPopup);
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, true, "");
            }
            finally
            {
                // The command comes back once the popup has been pushed, not when the popup is
                // closed.
                ShowFilterCommand = new Command(ShowFilter);
            }
        }

        /// <summary>
        /// Newest first. OrderByDescending is stable, so items with the same date keep their
        /// incoming order.
        /// </summary>
        protected override List<NewsItem> SortItems(List<NewsItem> items) => items.OrderByDescending(n => n.DatePublished).ToList();

        private async void ViewItem(NewsItem item)
        {
            // Cleared before switching to the main thread and restored in the finally inside that
            // block, so it stays null until navigation ends or fails.
            ItemSelectedCommand = null;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.PopAllPopupsAsync(); //in case still open from search

                    string url = item.Url;
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // Upgrade to https url to bypass iOS security error for non-https URLs loaded on webview
                        url = url.Replace("http:", "https:");
                    }

                    await NavigationHelper.NavigateToWebViewPage(item.NewsSourceTitle, url);
                }
                catch (Exception e)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, true, "");
                }
                finally
                {
                    ItemSelectedCommand = new Command<NewsItem>(ViewItem);
                }
            });
        }

        /// <summary>
        /// Bound to RefreshCommand; it reloads through the base RefreshAll.
        /// </summary>
        public async void Refresh()
        {
            await RefreshAll();
        }
    }
}
