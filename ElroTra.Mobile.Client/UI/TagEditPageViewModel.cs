/*
 * Backs the tag editing page, where the user edits a working copy of a video tag. Save checks that
 * copy, stores it through the videos service, copies the result onto the original tag, notifies
 * listeners and leaves the page. While Save runs, the save command is removed, the button text
 * changes and the app-wide background-processing flag is raised, and all three are reset when it
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Services;
using System.Reflection;
using ElroTra.Mobile.Data.Helpers;

namespace ElroTra.Mobile.Client.UI
{
    public class TagEditPageViewModel : BaseEditPageViewModel<VideoTag>
    {

        #region Bindable Properties

        public static readonly BindableProperty SaveButtonTextProperty = BindableProperty.Create("SaveButtonText", typeof(string), typeof(TagEditPageViewModel), " Save ", BindingMode.OneWay);
        public string SaveButtonText
        {
            get { return (string)GetValue(SaveButtonTextProperty); }
            set { SetValue(SaveButtonTextProperty, value); }
        }

        public static readonly BindableProperty SaveCommandProperty = BindableProperty.Create("SaveCommand", typeof(ICommand), typeof(TopicEditPageViewModel), null, BindingMode.OneWay);
        public ICommand SaveCommand
        {
            get { return (ICommand)GetValue(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TopicEditPageViewModel), "Tag", BindingMode.OneWay);
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #endregion

        #region Init

        public TagEditPageViewModel()
        {
            // The command is set here and set again at the end of every Save, because Save clears
            // it while it runs.
            SaveCommand = new Command(Save);
        }

        #endregion

        #region Save

        private async void Save()
        {
            try
            {
                // Clearing the command while saving stops further taps from starting a second
                // save. The finally block puts a new one back on every path, including the early
                // returns below.
                SaveCommand = null;
                var video = App.Instance.ContextVideo;
                if (video == null) return;
                App.Instance.IsBackgroundProcessing = true;
                SaveButtonText = " Saving... ";
                if (string.IsNullOrWhiteSpace(TemporaryItem.TagValue))
                {
                    MessageHelper.ShowError("Please enter a tag before saving.");
                    return;
                }
                string tooMany;
                // Checks the single new tag against what the video allows. On failure the out
                // string holds the message shown to the user.
                if (!video.CanAddTags(new List<string> { TemporaryItem.TagValue }, out tooMany))
                {
                    MessageHelper.ShowError(tooMany);
                    return;
                }
                // The id comes from the video id and the tag value, so changing the tag text gives
                // the tag a new id.
                TemporaryItem.Id = VideoTag.GenerateId(TemporaryItem.VideoId, TemporaryItem.TagValue);
                // Both the edited copy and the original are passed. The original only changes once
                // the service reports success; otherwise the page stays open with the user's
                // edits.
                var success = await VideosService.SaveVideoTag(video, TemporaryItem, Item);
                if (success)
                {
                    Item.Id = TemporaryItem.Id;
                    Item.TagValue = TemporaryItem.TagValue;
                    MessagingCenterHelper.SendMessage<VideoTag>(MessagingCenterKeys.ItemSaved, Item);
                    await NavigationHelper.PopAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                SaveCommand = new Command(Save);
                SaveButtonText = " Save ";
                App.Instance.IsBackgroundProcessing = false;
            }
        }

        #endregion

    }
}
