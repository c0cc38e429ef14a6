/*
 * Edits a canned response through a temporary copy and applies the changes only when a save
 * succeeds. The save command checks the copy's name and template, sends the copy to the service,
 * and on success copies the id, name and template onto the shown item, sends an item-saved message
 * and pops the page. While a save runs, the command is cleared, the button reads " Saving... " and
 * the app-wide busy flag is set. A finally block restores all three on every path.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Services;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class CannedResponseEditPageViewModel : BaseEditPageViewModel<CannedResponse>
    {
        /// <summary>
        /// The new modifier hides the base-class properties of the same names, so bindings on this
        /// view model resolve to these. The default text " Save " matches the text Save restores.
        /// </summary>
        public static new readonly BindableProperty SaveButtonTextProperty = BindableProperty.Create(nameof(SaveButtonText), typeof(string), typeof(CannedResponseEditPageViewModel), " Save ");
        public static new readonly BindableProperty SaveCommandProperty = BindableProperty.Create(nameof(SaveCommand), typeof(ICommand), typeof(TopicEditPageViewModel));
        public static new readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TopicEditPageViewModel), "Canned Response");

        public new string SaveButtonText { get => (string)GetValue(SaveButtonTextProperty); set => SetValue(SaveButtonTextProperty, value); }
        public new ICommand SaveCommand { get => (ICommand)GetValue(SaveCommandProperty); set => SetValue(SaveCommandProperty, value); }
        public new string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public CannedResponseEditPageViewModel()
        {
            SaveCommand = new Command(Save);
        }

        /// <summary>
        /// Runs as async void because a Command invokes it, and every exception is caught and
        /// logged so none escapes to the caller.
        /// </summary>
        private async void Save()
        {
            try
            {
                // Clearing the command blocks a second tap from starting a concurrent save until
                // the finally block puts it back.
                SaveCommand = null;
                App.Instance.IsBackgroundProcessing = true;
                SaveButtonText = " Saving... ";

                if (String.IsNullOrWhiteSpace(TemporaryItem.Name))
                {
                    MessageHelper.ShowError("Please enter a Name before saving this canned response.");
                    // Returning here still runs the finally block, so the button text and busy
                    // flag reset.
                    return;
                }
                else if (String.IsNullOrWhiteSpace(TemporaryItem.Template))
                {
                    MessageHelper.ShowError("Please enter a Response before saving this canned response.");
                    return;
                }

                bool wasSaved = await CannedResponsesService.SaveAsync(TemporaryItem);

                if (wasSaved)
                {
                    EventTracker.TrackEvent(MobileActionTypes.CannedResponses_Edit_CreateOrUpdate);

                    // Item changes only after the service reports success, so a rejected or failed
                    // save leaves it untouched. Copying Id gives Item whatever id the copy holds
                    // after the save.
                    Item.Id = TemporaryItem.Id;
                    Item.Name = TemporaryItem.Name;
                    Item.Template = TemporaryItem.Template;

                    // Sent before popping so listeners receive the updated item while this page is
                    // still on the stack.
                    MessagingCenterHelper.SendMessage(MessagingCenterKeys.ItemSaved, Item);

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
    }
}
