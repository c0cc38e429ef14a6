/*
 * Shows, adds, edits and deletes the tags of the video held in App.Instance.ContextVideo.
 * LoadViewModel clears Items and reloads them through LoadLocalItems, whose tags come from
 * GetLocalItems, and SortItems orders them by TagValue. Adding and selecting open the tag edit
 * page, while deleting goes through VideosService and then updates both Items and the video's own
 * TagsList. Each command handler sets its command to null while it runs and creates it again in a
 * finally block, so the command is back even after a failure.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Command = Xamarin.Forms.Command;
using System.Reflection;

namespace ElroTra.Mobile.Client.UI
{
    public class TagsListPageViewModel : BaseListPageViewModel<VideoTag>
    {
        #region Properties

        public override bool IsSortable => true;

        #endregion Properties

        #region Constructors

        public TagsListPageViewModel()
        {
            // The handlers recreate these same commands in their finally blocks, so any change to
            // a handler or command type here must be made there too.
            ContextMenuView = new TagContextMenuView(this);
            DeleteItemCommand = new Command<VideoTag>(DeleteItem);
            FooterButton1Command = new Command(AddTag);
            FooterButton1Text = "ADD";
            ItemSelectedCommand = new Command<VideoTag>(EditTag);
            EmptyPanelNote = "You haven't added any tags yet.";
            PrimaryLoadingText = "Loading tags...";
        }

        #endregion Constructors

        #region Methods

        private async void AddTag()
        {
            FooterButton1Command = null;
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    var contextVideo = App.Instance.ContextVideo;
                    // With no context video nothing is opened, but the finally block still
                    // restores the ADD command.
                    if (contextVideo is { })
                    {
                        // IsNew and VideoId mark the tag as a new one that belongs to the current
                        // video.
                        var videoTag = new VideoTag {IsNew = true, VideoId = contextVideo.Id};
                        await NavigationHelper.NavigateToTagEditPage(videoTag);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    FooterButton1Command = new Command(AddTag);
                }
            });
        }

        private async void DeleteItem(VideoTag item)
        {
            try
            {
                DeleteItemCommand = null;
                await NavigationHelper.PopAllPopupsAsync();

                var contextVideo = App.Instance.ContextVideo;
                // A false result from the service ends the method early, leaving Items and the
                // video's list untouched while finally still restores the command.
                if (contextVideo is { } && !await VideosService.DeleteTagFromVideo(contextVideo, item))
                {
                    return;
                }

                // Items is replaced with a filtered copy rather than edited in place. For example,
                // ids 1, 2, 3 with item 2 deleted give a new collection of 1 and 3.
                var list = Items.Where(i => i.Id != item.Id).ToList();
                Items = new ObservableCollection<VideoTag>(list);

                // The video's list is matched by TagValue and Items by Id, so every tag sharing
                // this value leaves the video's list.
                contextVideo.TagsList.RemoveAll(t => t.TagValue == item.TagValue);
                // IsDeleted is set before the message is sent, so receivers of ItemSaved can tell
                // a deletion from a save.
                item.IsDeleted = true;

                MessagingCenterHelper.SendMessage(MessagingCenterKeys.ItemSaved, item);
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                DeleteItemCommand = new Command<VideoTag>(DeleteItem);
            }
        }

        private async void EditTag(VideoTag item)
        {
            ItemSelectedCommand = null;

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.PopAllPopupsAsync();
                    await NavigationHelper.NavigateToTagEditPage(item);
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    ItemSelectedCommand = new Command<VideoTag>(EditTag);
                }
            });
        }

        /// <summary>
        /// Returns null when there is no context video. Otherwise it returns a new list copied from
        /// TagsList, wrapped with Task.FromResult because no asynchronous work is done.
        /// </summary>
        protected override async Task<List<VideoTag>> GetLocalItems()
        {
            var contextVideo = App.Instance.ContextVideo;
            if (contextVideo is null)
            {
                return null;
            }

            return await Task.FromResult(contextVideo.TagsList.ToList());
        }

        public override async void LoadViewModel()
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    // Clearing Items first keeps tags from an earlier load from showing while the
                    // new ones load.
                    Items = new ObservableCollection<VideoTag>();
                    await LoadLocalItems();
                    CurrentContextChannelId = ApplicationSettings.ContextChannelId;

                    // The loaded command runs only when one is set and reports that it can
                    // execute.
                    if (ViewModelLoadedCommand != null && ViewModelLoadedCommand.CanExecute(null))
                    {
                        ViewModelLoadedCommand.Execute(null);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                }
            });
        }

        protected override List<VideoTag> SortItems(List<VideoTag> items)
        {
            // OrderBy is stable, so tags with equal TagValue keep their incoming order.
            return items.OrderBy(i => i.TagValue).ToList();
        }

        #endregion Methods
    }
}
