/*
 * Loads suggested tags for the context video and user from a remote service, sorted by tag value,
 * and lets the user toggle tags on and off. Each toggle updates SelectedItemsCount and the footer
 * label. The footer button passes the selected tags to a copy popup, which is made once and then
 * reused. The copy, selection and upgrade handlers each set their own command to null while they
 * run and assign a new Command in finally, so the bound control gets a fresh command when the
 * handler ends. LoadViewModel clears the items and the count before the base load runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Essentials;
using ElroTra.Mobile.Services;
using ElroTra.Mobile.Data.Models;

namespace ElroTra.Mobile.Client.UI
{
    public class SuggestedTagsListPageViewModel : BaseListPageViewModel<VideoTag>
    {
        public override bool IsSortable => true;
        public override int RemoteLoadInterval => 0;

        public static readonly BindableProperty UpgradeCommandProperty = BindableProperty.Create(propertyName: "UpgradeCommand", returnType: typeof(ICommand), declaringType: typeof(SuggestedTagsListPageViewModel), defaultValue: default(ICommand));

        public ICommand UpgradeCommand
        {
            get { return (ICommand)GetValue(UpgradeCommandProperty); }
            set { SetValue(UpgradeCommandProperty, value); }
        }
        /// <summary>
        /// Created on the first copy with at least one tag selected, then reused. Its originating
        /// page is set once, while the video and tags are set again on every copy.
        /// </summary>
        CopyTagsPopup _copyTagsPopup;

        public SuggestedTagsListPageViewModel()
        {
            FooterButton1Command = new Command(CopyTags);
            FooterButton1Text = "NO TAGS SELECTED";
            ItemSelectedCommand = new Command<VideoTag>(ItemSelected);
            EmptyPanelNote = "No tag suggestions available.";
            PrimaryLoadingText = "Loading suggested tags...";
            UpgradeCommand = new Command(Upgrade);
        }

        private async void CopyTags()
        {
            try
            {
                // Cleared while the popup is prepared; the finally block restores it even on the
                // early return below.
                FooterButton1Command = null;

                var selectedTags = Items.Where(i => i.IsSelected).ToList();

                //No tags were selected 
                if (selectedTags.Count == 0)
                {
                    // This return still passes through finally, so the footer button gets its
                    // command back.
                    return;
                }

                if (_copyTagsPopup == null)
                {
                    _copyTagsPopup = new CopyTagsPopup();
                    _copyTagsPopup.ViewModel.OriginatingPage = CopyTagsPopupViewModel.OriginatingPages.SuggestedTags;
                }
                _copyTagsPopup.ViewModel.PageVideo = App.Instance.ContextVideo;
                // Only the tag strings go to the popup, in Items order; for example, selected tags
                // "cats" and "dogs" become ["cats", "dogs"].
                _copyTagsPopup.ViewModel.Tags = selectedTags.Select(t => t.TagValue).ToList();
                await NavigationHelper.PushPopupAsync(_copyTagsPopup);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, and finally still restores the footer
                // command.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                FooterButton1Command = new Command(CopyTags);
            }
        }

        private void ItemSelected(VideoTag tag)
        {
            try
            {
                ItemSelectedCommand = null;

                if (tag == null)
                {
                    // A null tag changes neither the count nor the footer text.
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, "Tag selected was null which is unexpected. Happens infrequently and doesn't error for user.", false);
                    return;
                }

                // The count moves by the state before the flip, so tapping one tag twice returns
                // the count to where it started. It counts only taps made through this method.
                if (tag.IsSelected) { SelectedItemsCount--; } else { SelectedItemsCount++; }                
                tag.IsSelected = !tag.IsSelected;
                // For example, 0 gives "NO TAGS SELECTED", 1 gives "COPY (1) TAG" and 3 gives
                // "COPY (3) TAGS".
                if (SelectedItemsCount == 0)
                {
                    FooterButton1Text = "NO TAGS SELECTED";
                }
                else if (SelectedItemsCount == 1)
                {                    
                    FooterButton1Text = "COPY (1) TAG";
                }
                else
                {
                    FooterButton1Text = "COPY (" + SelectedItemsCount + ") TAGS";                    
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex, false);
            }
            finally
            {
                ItemSelectedCommand = new Command<VideoTag>(ItemSelected);
            }
        }
        

        /// <summary>
        /// Returns null when there is no context video or user, or when the service returns null.
        /// Otherwise each remote string becomes a VideoTag for this video with rank 0.
        /// </summary>
        protected override async Task<List<VideoTag>> GetRemoteItems()
        {
            var video = App.Instance.ContextVideo;
            var user = App.Instance.ContextUser;
            if (video != null && user != null)
            {                
                // Read before the await so that every tag built below carries the same video id.
                Guid videoId = video.Id;
                var remoteTags = await SuggestedTagsService.GetRemoteAsync(video, user.MobileLicenseType).ConfigureAwait(false);
                if (remoteTags == null) { return null; }
                return remoteTags.Select(t => new VideoTag(videoId, t, 0)).ToList();
            }
            return null;
        }

        public override async void LoadViewModel()
        {
            IsBusy = true;
            // A fresh collection is assigned first, so this loop runs over an empty list and
            // resets nothing; selection is cleared because the old items are replaced, and the
            // count and footer start again from none.
            Items = new ObservableCollection<VideoTag>();
            SelectedItemsCount = 0;
            FooterButton1Text = "NO TAGS SELECTED";
            foreach (var item in Items)
            {
                item.IsSelected = false;
            }
            await base.LoadViewModel(true);            
        }

        /// <summary>
        /// Bindable, so views bound to the count update; it starts at 0.
        /// </summary>
        public static readonly BindableProperty SelectedItemsCountProperty = BindableProperty.Create(propertyName: "SelectedItemsCount", returnType: typeof(int), declaringType: typeof(SuggestedTagsListPageViewModel), defaultValue: default(int));
        public int SelectedItemsCount
        {
            get => (int)GetValue(SelectedItemsCountProperty);
            set => SetValue(SelectedItemsCountProperty, value);
        }

        /// <summary>
        /// Ordered by TagValue with the default string comparer.
        /// </summary>
        protected override List<VideoTag> SortItems(List<VideoTag> items)
        {
            return items.OrderBy(t => t.TagValue).ToList();
        }

        private async void Upgrade()
        {
            // Nulled here, but restored inside the main-thread callback once navigation finishes
            // or fails.
            UpgradeCommand = null;
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.NavigateToUpgradePage();
                }
                catch (Exception ex)
                {
                    Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    UpgradeCommand = new Command(Upgrade);
                }
            });
        }
    }
}
