/*
 * Drives the list page of videos. It loads local and remote video lists through the base list view
 * model, drops videos whose privacy level the context channel's settings hide, and orders them
 * newest first. Tapping a video makes it the app's context video and opens its home page.
 * Long-pressing shares its YouTube link, and deleting removes it through the service and rebuilds
 * the list. Each command handler sets its own command property to null while it runs and assigns a
 * fresh command in its finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using Newtonsoft.Json;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Services;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Client.UI
{
    public class VideosListPageViewModel : BaseListPageViewModel<Video>
    {
        public override bool IsSortable => true;

        public VideosListPageViewModel()
        {
            ContextMenuView = new VideoContextMenuView(this);
            DeleteItemCommand = new Command<Video>(DeleteVideo);
            ItemLongPressedCommand = new Command<Video>(Share);
            ItemSelectedCommand = new Command<Video>(ItemSelected);
            EmptyPanelNote = "You haven't uploaded any videos matching the filter criteria.";
            PrimaryLoadingText = "Loading videos...";

            ShowFilterCommand = new Command(ShowFilter);
            RefreshCommand = new Command(Refresh);
        }

        private async void DeleteVideo(Video item)
        {
            DeleteItemCommand = null;
            
            // Popping popups and replacing Items both run on the main thread, since Items is the
            // collection the page shows.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.PopAllPopupsAsync();

                    await VideosService.RemoveAsync(item);

                    // Reached only if RemoveAsync did not throw. It builds a new collection rather
                    // than editing the old one, and it drops every entry with the deleted video's
                    // Id, so duplicates sharing that Id all go.
                    Items = new ObservableCollection<Video>(Items.Where(i => i.Id != item.Id).ToList());
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        MethodBase.GetCurrentMethod().Name,
                        ex);
                }
                finally
                {
                    DeleteItemCommand = new Command<Video>(DeleteVideo);
                }
            });
        }

        private async void ItemSelected(Video item)
        {
            ItemSelectedCommand = null;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    App.Instance.IsBackgroundProcessing = true;

                    await NavigationHelper.PopAllPopupsAsync();

                    // The context video is changed before navigating, so the home page is opened
                    // only after the switch.
                    App.Instance.ChangeContextVideo(item);

                    await NavigationHelper.NavigateToVideoHomePage();
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                        MethodBase.GetCurrentMethod().Name,
                        ex);
                }
                finally
                {
                    ItemSelectedCommand = new Command<Video>(ItemSelected);
                }
            });
        }

        private async void Share(Video video)
        {
            try
            {
                ItemLongPressedCommand = null;

                await NavigationHelper.PopAllPopupsAsync();

                // The shared link is built from YouTubeId and titled with the video's title. The
                // event below is tracked only if this request returns without throwing.
                await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                {
                    Uri = $"https://www.youtube.com/watch?v={video.YouTubeId}",
                    Title = video.Title
                });

                EventTracker.TrackEvent(MobileActionTypes.Video_Details_ShareUrl);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    ex);
            }
            finally
            {
                ItemLongPressedCommand = new Command<Video>(Share);
            }
        }

        private async void ShowFilter()
        {
            try
            {
                ShowFilterCommand = null;

                FilterPopup = new Popup
                {
                    PopupContent = new VideosFilterView()
                };

                FilterPopup.ViewModel.PopupButton1IsVisible = true;
                FilterPopup.ViewModel.PopupButton1Text = "Done   ";
                // FilterPopup is read again when Done is tapped, and its content is cast to
                // IFilterView. This works as long as the content stays a VideosFilterView.
                FilterPopup.ViewModel.PopupButton1TapCommand = new Command(async cmd => await FilterDialogClosed((IFilterView)FilterPopup.PopupContent));

                await NavigationHelper.PushPopupAsync(FilterPopup);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    ex);
            }
            finally
            {
                ShowFilterCommand = new Command(ShowFilter);
            }
        }

        public async void Refresh()
        {
            // Restarts the live subscriber count refresh with false before all items are reloaded.
            DataRefresher.Instance.LiveSubscriberCountRefresh(false);

            await RefreshAll();
        }

        protected override async Task<List<Video>> GetLocalItems()
        {
            // Without a context channel no local list is read and null is returned. GetRemoteItems
            // has no such check.
            if (App.Instance.ContextChannel == null)
            {
                return null;
            }

            return await VideosService.GetLocalAsync().ConfigureAwait(false);
        }

        protected override async Task<List<Video>> GetRemoteItems()
        {
            var result = await VideosService.GetRemoteAsync().ConfigureAwait(false);

            if (result != null)
            {
                // Counts only videos not already shown. RemoveAll edits NewItems itself, keeping
                // entries whose YouTubeId matches nothing in Items. For example, three new items
                // with one already listed give a badge of 2.
                var uniqueVideos = result?.NewItems ?? new List<Video>();
                uniqueVideos.RemoveAll(n => Items.Any(i => i.YouTubeId == n.YouTubeId));

                await UpdateBadge(uniqueVideos.Count);
            }

            // Null when the service returned nothing. The badge is then left unchanged.
            return result?.Items;
        }

        public override async Task LoadViewModel(bool isBackgroundProcess = true)
        {
            try
            {
                // Old videos are pruned before loading. A failure is logged and loading continues
                // anyway.
                await VideosService.RemoveOldVideosAsync();
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    ex);
            }

            await base.LoadViewModel(isBackgroundProcess);

            // At debug log level the whole loaded list is written as JSON.
            if (Items != null && ApplicationSettings.LogLevel == LogLevels.Debug)
            {
                Logger.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    "Private video finder: " + JsonConvert.SerializeObject(Items));
            }
        }

        protected override List<Video> ProcessItems(List<Video> items)
        {
            // Filters the passed list in place and returns that same list. When there are no
            // channel settings, nothing is removed. For example, with ShowPrivate false and
            // ShowUnlisted and ShowPublic true, only private videos are dropped.
            var userChannelSettings = ApplicationSettings.ContextChannelSettings;

            if (userChannelSettings != null)
            {
                if (!userChannelSettings.Videos_ShowPrivate)
                {
                    items.RemoveAll(v => v.Privacy == VideoPrivacyProxyTypes.Private);
                }

                if (!userChannelSettings.Videos_ShowUnlisted)
                {
                    items.RemoveAll(v => v.Privacy == VideoPrivacyProxyTypes.Unlisted);
                }

                if (!userChannelSettings.Videos_ShowPublic)
                {
                    items.RemoveAll(v => v.Privacy == VideoPrivacyProxyTypes.Public);
                }
            }

            return items;
        }
        protected override List<Video> SortItems(List<Video> items)
        {
            // Returns a new list ordered by DatePublished, latest first. The input list is left
            // unchanged.
            return items.OrderByDescending(i => i.DatePublished).ToList();
        }
    }
}
