/*
 * Lets a page copy a field of the app's current context video to the clipboard, or save that
 * video's thumbnail to the device photo album, through two bindable commands. Each handler sets
 * its own command to null while it works and builds a new one in a finally block, so a second tap
 * during the awaited work runs nothing. Both handlers are async void, so nothing could catch an
 * exception that escaped them; they log failures instead.
 */
namespace ElroTra.Mobile.Client.UI
{
    using FFImageLoading.Forms;
    using System;
    using System.Reflection;
    using System.Windows.Input;
    using ElroTra.Mobile.Client.Code;
    using ElroTra.Mobile.Data.Models;
    using ElroTra.Proxies.Enums;
    using Xamarin.Forms;

    public class PromoMaterialsPageViewModel : BasePageViewModel
    {
        /// <summary>
        /// These are bindable properties, so setting a command to null or to a new instance raises
        /// a change notification and bound controls pick up the new value.
        /// </summary>
        public static readonly BindableProperty CopyCommandProperty = BindableProperty.Create("CopyCommand", typeof(ICommand), typeof(PromoMaterialsPageViewModel), default(ICommand));
        public static readonly BindableProperty SaveThumbnailCommandProperty = BindableProperty.Create("SaveThumbnailCommand", typeof(ICommand), typeof(PromoMaterialsPageViewModel), default(ICommand));

        public PromoMaterialsPageViewModel()
        {
            // Command<string> passes the binding's CommandParameter to Copy as the name of the
            // field to copy.
            this.CopyCommand = new Command<string>(this.Copy);
            this.SaveThumbnailCommand = new Command(this.SaveThumbnail);
        }

        public ICommand CopyCommand
        {
            get { return (ICommand)GetValue(CopyCommandProperty); }
            set { SetValue(CopyCommandProperty, value); }
        }

        public ICommand SaveThumbnailCommand
        {
            get { return (ICommand)GetValue(SaveThumbnailCommandProperty); }
            set { SetValue(SaveThumbnailCommandProperty, value); }
        }

        /// <summary>
        /// The parameter must be one of five names; for example "Tags" copies video.Tags, records
        /// the tags event and shows a short confirmation. Any other name throws, the catch logs it,
        /// and the user sees no message. With no context video, nothing happens.
        /// </summary>
        private async void Copy(string property)
        {
            try
            {
                // This runs before any await, so a tap that arrives while the clipboard write is
                // pending finds no command to run.
                this.CopyCommand = null;

                Video video = App.Instance.ContextVideo;
                if (video != null)
                {
                    switch (property)
                    {
                        case "Description":
                            await Xamarin.Essentials.Clipboard.SetTextAsync(video.Description);
                            EventTracker.TrackEvent(MobileActionTypes.Video_Details_CopyDescriptionToClipboard);
                            MessageHelper.ShowMessage("Description copied to clipboard", 1500);
                            break;
                        case "Tags":
                            await Xamarin.Essentials.Clipboard.SetTextAsync(video.Tags);
                            EventTracker.TrackEvent(MobileActionTypes.Video_Details_CopyTagsToClipboard);
                            MessageHelper.ShowMessage("Tags copied to clipboard", 1500);
                            break;
                        case "Thumbnail":
                            await Xamarin.Essentials.Clipboard.SetTextAsync(video.Thumbnail);
                            EventTracker.TrackEvent(MobileActionTypes.Video_Details_CopyThumbnailUrlToClipboard);
                            MessageHelper.ShowMessage("Thumbnail URL copied to clipboard", 1500);
                            break;
                        case "Title":
                            await Xamarin.Essentials.Clipboard.SetTextAsync(video.Title);
                            EventTracker.TrackEvent(MobileActionTypes.Video_Details_CopyTitleToClipboard);
                            MessageHelper.ShowMessage("Title copied to clipboard", 1500);
                            break;
                        case "Url":
                            await Xamarin.Essentials.Clipboard.SetTextAsync(video.Url);
                            EventTracker.TrackEvent(MobileActionTypes.Video_Details_CopyUrlToClipboard);
                            MessageHelper.ShowMessage("Url copied to clipboard", 1500);
                            break;
                        default:
                            throw new InvalidOperationException("Tried to copy video property that doesn't exist.");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // This runs on every path, including the unknown-name throw and a null context
                // video, so the command always comes back.
                this.CopyCommand = new Command<string>(this.Copy);
            }
        }

        private async void SaveThumbnail()
        {
            try
            {
                this.SaveThumbnailCommand = null;

                Video video = App.Instance.ContextVideo;
                if (video != null)
                {
                    // For a title "Intro", this gives "Intro_Thumbnail.png".
                    string filename = $"{video.Title}_Thumbnail.png";
                    // The Image is never shown; it only turns the thumbnail string into an
                    // ImageSource through the Source property's implicit conversion.
                    Image thumb = new Image { Source = video.Thumbnail, Aspect = Aspect.AspectFit };
                    // A false result shows the permissions error. An exception from the platform
                    // service skips both messages and is only logged.
                    bool saveSuccess = await DependencyService.Get<ISavePhoto>().SaveToPhotoAlbum(thumb.Source, filename);
                    if (saveSuccess)
                    {
                        MessageHelper.ShowMessage("Thumbnail image saved to photos!", 1500);
                        EventTracker.TrackEvent(MobileActionTypes.Video_Details_SaveThumbnailImageToPhotos);
                    }
                    else
                    {
                        MessageHelper.ShowError("Save failed or you did not grant ElroTra permission to your Photos.\n\n(You can modify permissions in Phone Settings).");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // As in Copy, the command is rebuilt on every path, so saving can be tried again
                // after a failure.
                this.SaveThumbnailCommand = new Command(this.SaveThumbnail);
            }
        }
    }
}
