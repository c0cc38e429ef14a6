/*
 * Backs a popup that copies a list of tags to the clipboard, to a tag list the user picks, or to
 * the app's current video. Each action's command sets itself to null while it runs and is
 * recreated in a finally block, so a bound control has no command to run until the action ends. A
 * successful path closes the popup, shows how many tags were copied and logs a tracking event
 * chosen by OriginatingPage. Errors are logged, not thrown. Copying to a tag list takes two steps:
 * the popup opens a select page whose ItemSelectedCommand leads back to TagListSelected.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public class CopyTagsPopupViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Kept between CopyToTagList and TagListSelected so the selection handler can detach and
        /// reattach itself on the select page's view model.
        /// </summary>
        TagListSelectPage _tagListSelectPage;

        public static readonly BindableProperty CopyToClipboardCommandProperty =
            BindableProperty.Create(nameof(CopyToClipboardCommand), typeof(System.Windows.Input.ICommand), typeof(CopyTagsPopupViewModel));

        public static readonly BindableProperty CopyToTagListCommandProperty =
            BindableProperty.Create(nameof(CopyToTagListCommand), typeof(System.Windows.Input.ICommand), typeof(CopyTagsPopupViewModel));

        public static readonly BindableProperty CopyToVideoCommandProperty =
            BindableProperty.Create(nameof(CopyToVideoCommand), typeof(System.Windows.Input.ICommand), typeof(CopyTagsPopupViewModel));

        public static readonly BindableProperty PageVideoProperty =
            BindableProperty.Create(nameof(PageVideo), typeof(Video), typeof(CopyTagsPopupViewModel));

        /// <summary>
        /// Tags are joined with commas for the clipboard, and their Count appears in every success
        /// message.
        /// </summary>
        public static readonly BindableProperty TagsProperty =
            BindableProperty.Create(nameof(Tags), typeof(List<string>), typeof(CopyTagsPopup), new List<string>());

        /// <summary>
        /// Chooses which of two sets of tracking events each action logs; any value other than
        /// TagExplorer logs the SuggestedTags event.
        /// </summary>
        public enum OriginatingPages
        {
            SuggestedTags,
            TagExplorer
        }

        public System.Windows.Input.ICommand CopyToClipboardCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CopyToClipboardCommandProperty); }
            set { SetValue(CopyToClipboardCommandProperty, value); }
        }

        public System.Windows.Input.ICommand CopyToTagListCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CopyToTagListCommandProperty); }
            set { SetValue(CopyToTagListCommandProperty, value); }
        }

        public System.Windows.Input.ICommand CopyToVideoCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CopyToVideoCommandProperty); }
            set { SetValue(CopyToVideoCommandProperty, value); }
        }

        /// <summary>
        /// A plain property, not a bindable one; set it before any command runs, since every action
        /// reads it when tracking.
        /// </summary>
        public OriginatingPages OriginatingPage { get; set; }

        public Video PageVideo
        {
            get { return (Video)GetValue(PageVideoProperty); }
            set { SetValue(PageVideoProperty, value); }
        }

        public List<string> Tags
        {
            get { return (List<string>)GetValue(TagsProperty); }
            set { SetValue(TagsProperty, value); }
        }

        /// <summary>
        /// Each command is built here and rebuilt after each run by the method it calls.
        /// </summary>
        public CopyTagsPopupViewModel()
        {
            CopyToClipboardCommand = new Command(CopyToClipboard);
            CopyToTagListCommand = new Command(CopyToTagList);
            CopyToVideoCommand = new Command(CopyToVideo);
        }


        // Clipboard
        async void CopyToClipboard()
        {
            try
            {
                // Nulled first, so a second tap cannot start another copy while this one is still
                // awaiting.
                CopyToClipboardCommand = null;

                // Joined with commas and no spaces: tags "a" and "b" become "a,b", and an empty
                // list gives an empty string.
                await Clipboard.SetTextAsync(string.Join(",", Tags));

                await NavigationHelper.PopPopupAsync();

                // Shown only after the popup has closed; with 3 tags it reads "3 tag(s) copied to
                // clipboard."
                MessageHelper.ShowMessage($"{Tags.Count} tag(s) copied to clipboard.", 1500L);

                if (OriginatingPage == OriginatingPages.TagExplorer)
                {
                    EventTracker.TrackEvent(MobileActionTypes.TagExplorer_Main_CopyToClipboard);
                }
                else
                {
                    EventTracker.TrackEvent(MobileActionTypes.SuggestedTags_Main_CopyToClipboard);
                }
            }
            catch (Exception ex)
            { 
                Logger.LogError(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, true, ""); 
            }
            finally
            {
                // Runs on success and on failure alike, restoring the command.
                CopyToClipboardCommand = new Command(CopyToClipboard);
            }
        }

        // Tag List

        async void CopyToTagList()
        {
            // Nulled outside the try and before the switch to the main thread; only the finally
            // inside the delegate restores it.
            CopyToTagListCommand = null;

            // Closing the popup, pushing the select page and wiring its command all run inside
            // this awaited main-thread delegate.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    await NavigationHelper.PopPopupAsync();

                    // The returned page is kept so that TagListSelected can reach its view model
                    // later.
                    _tagListSelectPage = await NavigationHelper.NavigateToTagListSelectPage();

                    // The select page reports the chosen list through this command, which
                    // continues the copy in TagListSelected.
                    _tagListSelectPage.ViewModel.ItemSelectedCommand = new Command<TagList>(TagListSelected);
                }
                catch (Exception ex) 
                {
                    Logger.LogError(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, true, ""); 
                }
                finally
                {
                    // Restored once the select page is shown, not after a list is picked.
                    CopyToTagListCommand = new Command(CopyToTagList);
                }
            });
        }

        // Copy To Video

        async void CopyToVideo()
        {
            try
            {
                CopyToVideoCommand = null;

                // The target is the app's current video, not PageVideo. With no current video the
                // method returns without a message, and the finally still restores the command.
                var video = App.Instance.ContextVideo;
                if (video == null)
                    return;

                // CanAddTags decides whether the tags may be added; if not, its reason is shown as
                // the error and nothing is sent to the service.
                if (!video.CanAddTags(Tags, out var reason))
                {
                    MessageHelper.ShowError(reason, "");
                    return;
                }

                var videoTags = await VideoTagsService.AddTagsToVideo(video, Tags);

                // A null result is treated as a failed add; any other result holds the new video
                // tags.
                if (videoTags != null)
                {
                    // The new tags are appended to the video's in-memory TagsList so it matches
                    // what the service added.
                    Data.Helpers.ExtensionMethods.AddRange<VideoTag>(video.TagsList, videoTags);

                    await NavigationHelper.PopPopupAsync();

                    MessageHelper.ShowMessage($"{Tags.Count} tag(s) copied to video.", 1500L);

                    // Same rule as the other actions: TagExplorer or, for any other value,
                    // SuggestedTags.
                    EventTracker.TrackEvent(OriginatingPage == OriginatingPages.TagExplorer ? MobileActionTypes.TagExplorer_Main_CopyToVideo : MobileActionTypes.SuggestedTags_Main_CopyToVideo);
                }
                else
                {
                    MessageHelper.ShowError("Failed to add tags to the video, please try again.", "");
                }
            }
            catch (Exception ex) 
            {
                Logger.LogError(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, true, ""); 
            }
            finally
            {
                CopyToVideoCommand = new Command(CopyToVideo);
            }
        }

        /// <summary>
        /// Invoked from the select page. Its command is nulled first, so a second pick is ignored
        /// until this one finishes.
        /// </summary>
        async void TagListSelected(TagList tagList)
        {
            try
            {
                _tagListSelectPage.ViewModel.ItemSelectedCommand = null;

                await TagListsService.AddTagsToTagList(tagList, Tags);

                // PopAsync closes the select page; the popup itself was already closed in
                // CopyToTagList.
                await NavigationHelper.PopAsync();

                MessageHelper.ShowMessage($"{Tags.Count} tag(s) copied to tag list.", 1500L);

                if (OriginatingPage == OriginatingPages.TagExplorer)
                {
                    EventTracker.TrackEvent(MobileActionTypes.TagExplorer_Main_CopyToTagLists);
                }
                else
                {
                    EventTracker.TrackEvent(MobileActionTypes.SuggestedTags_Main_CopyToTagLists);
                }
            }
            catch (Exception ex) 
            {
                Logger.LogError(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, true, ""); 
            }
            finally
            {
                // Reattached on success and failure alike, so picking works again if the page
                // stays open after an error.
                _tagListSelectPage.ViewModel.ItemSelectedCommand = new Command<TagList>(TagListSelected);
            }
        }
    }
}
