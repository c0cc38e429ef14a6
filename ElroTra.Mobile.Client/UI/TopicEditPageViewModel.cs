/*
 * Backs a page for editing a topic's title, notes and completion flag. It exposes bindable button
 * captions, an HTML/text display flag and two commands. Edits are made on TemporaryItem from the
 * base class. Save checks the title, persists TemporaryItem through TopicsService and, only if
 * that succeeds, copies its fields onto Item, broadcasts Item and pops the page. Each command
 * handler clears its own command while running and puts a new one back in finally.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Services;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class TopicEditPageViewModel : BaseEditPageViewModel<Topic>
    {
        /// <summary>
        /// DisplayHtml starts false to match the initial caption "View as HTML"; ToggleTextMode
        /// picks the caption from this flag, so the two defaults must stay in step.
        /// </summary>
        public static readonly BindableProperty DisplayHtmlProperty = BindableProperty.Create("DisplayHtml", typeof(bool), typeof(TopicEditPageViewModel), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// The padded " Save " is the same text Save restores in finally after showing " Saving...
        /// ".
        /// </summary>
        public static readonly BindableProperty SaveButtonTextProperty = BindableProperty.Create("SaveButtonText", typeof(string), typeof(TopicEditPageViewModel), defaultValue: " Save ", defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty SaveCommandProperty = BindableProperty.Create("SaveCommand", typeof(ICommand), typeof(TopicEditPageViewModel), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(TopicEditPageViewModel), defaultValue: "Video Topic", defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ToggleTextModeCommandProperty = BindableProperty.Create("ToggleTextModeCommand", typeof(ICommand), typeof(TopicEditPageViewModel), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ToggleTextModeTextProperty = BindableProperty.Create("ToggleTextModeText", typeof(string), typeof(TopicEditPageViewModel), defaultValue: "View as HTML", defaultBindingMode: BindingMode.TwoWay);

        public bool DisplayHtml
        {
            get
            {
                return (bool)GetValue(DisplayHtmlProperty);
            }
            set
            {
                SetValue(DisplayHtmlProperty, value);
            }
        }

        public string SaveButtonText
        {
            get
            {
                return (string)GetValue(SaveButtonTextProperty);
            }
            set
            {
                SetValue(SaveButtonTextProperty, value);
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return (ICommand)GetValue(SaveCommandProperty);
            }
            set
            {
                SetValue(SaveCommandProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public ICommand ToggleTextModeCommand
        {
            get
            {
                return (ICommand)GetValue(ToggleTextModeCommandProperty);
            }
            set
            {
                SetValue(ToggleTextModeCommandProperty, value);
            }
        }

        public string ToggleTextModeText
        {
            get
            {
                return (string)GetValue(ToggleTextModeTextProperty);
            }
            set
            {
                SetValue(ToggleTextModeTextProperty, value);
            }
        }

        public TopicEditPageViewModel()
            : base()
        {
            // These instances are replaced by new ones at the end of every Save or ToggleTextMode
            // run.
            this.SaveCommand = new Command(this.Save);
            this.ToggleTextModeCommand = new Command(this.ToggleTextMode);
        }

        private async void Save()
        {
            try
            {
                // The command is cleared before anything is awaited, so a bound button has no
                // command to run while the save is in progress.
                this.SaveCommand = null;

                App.Instance.IsBackgroundProcessing = true;

                this.SaveButtonText = " Saving... ";

                // Early returns still pass through finally, which restores the command, the
                // caption and the background flag.
                if (string.IsNullOrWhiteSpace(TemporaryItem.Title))
                {
                    MessageHelper.ShowError("Please enter a Title before saving this video topic.");
                    return;
                }
                // Titles are limited to 300 characters; a 301-character title shows this error and
                // nothing is saved.
                if (TemporaryItem.Title.Length > 300)
                {
                    MessageHelper.ShowError("Please enter a Title that is no longer than 300 characters long.");
                    return;
                }

                // Only TemporaryItem is saved, so Item keeps its old values if the save returns
                // false or throws. On false no message is shown here and the page stays open. Id
                // is copied back as well, carrying whatever Id TemporaryItem holds after the save.
                if (await TopicsService.SaveAsync(TemporaryItem))
                {
                    Item.Id = TemporaryItem.Id;
                    Item.Title = TemporaryItem.Title;
                    Item.Notes = TemporaryItem.Notes;
                    Item.IsComplete = TemporaryItem.IsComplete;

                    // Listeners receive Item itself, sent after its fields are updated and before
                    // the page is popped.
                    MessagingCenterHelper.SendMessage<Topic>(Data.Helpers.MessagingCenterKeys.ItemSaved, this.Item);
                    await NavigationHelper.PopAsync();
                }

            }
            catch (Exception ex)
            {
                // Errors are logged under the declaring type and method name and not rethrown;
                // finally then resets the page state.
                Logger.LogError(MethodInfo.GetCurrentMethod().DeclaringType.FullName, MethodInfo.GetCurrentMethod().Name, ex);
            }
            finally
            {
                this.SaveCommand = new Command(this.Save);

                this.SaveButtonText = " Save ";

                App.Instance.IsBackgroundProcessing = false;
            }
        }

        /// <summary>
        /// Nothing is awaited here, so the whole toggle runs synchronously despite the async
        /// signature.
        /// </summary>
        private async void ToggleTextMode()
        {
            try
            {
                this.ToggleTextModeCommand = null;

                // The caption names the mode the next tap will switch to. For example, when
                // DisplayHtml is true the page is about to switch back to text, so the caption
                // becomes "View as HTML".
                if (this.DisplayHtml)
                {
                    this.ToggleTextModeText = "View as HTML";
                }
                else
                {
                    this.ToggleTextModeText = "Edit as Text";
                }
                // The flag is flipped after the caption is chosen, because the caption choice
                // reads the old value.
                this.DisplayHtml = !this.DisplayHtml;
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodInfo.GetCurrentMethod().DeclaringType.FullName, MethodInfo.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // A new command is created even after an exception, so the toggle button keeps
                // working.
                this.ToggleTextModeCommand = new Command(this.ToggleTextMode);
            }
        }
    }
}
