/*
 * Shows informational, error and upgrade messages in one shared popup, which is built lazily and
 * holds a MessageView. The public Show methods all go through ShowPopup, which runs on the main
 * thread. If no message popup is on screen, it fills the view and pushes the popup. If one is
 * already showing, it only replaces the text. The OK button and the optional timer both close the
 * popup through ClosePopup. A showing counter stops a timer from closing a message that was shown
 * after it was started.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.UI;
using ElroTra.Mobile.Data.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Static, so every caller shares the same popup, counter and captcha flag.
    /// </summary>
    public static class MessageHelper
    {
        private static Popup popup;
        /// <summary>
        /// Built on first use. It also subscribes to CaptchaException, so that subscription exists
        /// only once something has shown or closed a message.
        /// </summary>
        private static Popup popupInstance
        {
            get
            {
                if (popup == null)
                {
                    // One OK button whose command closes the popup; the MessageView set as content
                    // is what ShowPopup fills and what _isMessageVisible looks for.
                    popup = new Popup();
                    popup.ViewModel.PopupButton1IsVisible = true;
                    popup.ViewModel.PopupButton1Text = "OK   ";
                    popup.ViewModel.PopupButton1TapCommand = new Command(ClosePopup);
                    popup.PopupContent = new MessageView();
                    MessagingCenter.Subscribe<Object>(MessagingCenterHelper.MessagingObject, MessagingCenterKeys.CaptchaException.ToString(), (sender) =>
                    {
                        // Shows the wait notice once per captcha message, then holds back
                        // further notices for 60 seconds.
                        if (_showCaptchaMessage)
                        {
                            _showCaptchaMessage = false;
                            Device.StartTimer(TimeSpan.FromSeconds(60), () =>
                            {
                                _showCaptchaMessage = true;
                                return false;
                            });
                            ShowError("Due to YouTube limitations, you will need to wait approximately 20 minutes before using Tag Explorer, Tag Suggestions, or seeing tag search ranks.", "");
                        }
                    });

                }
                return popup;
            }
            set
            {
                popup = value;
            }
        }

        private static bool _showCaptchaMessage { get; set; } = true;
        /// <summary>
        /// Incremented each time a message is pushed; a timer closes the popup only if this still
        /// matches the value it captured.
        /// </summary>
        private static int _messageShowings;
        private static bool _isMessageVisible
        {
            get
            {
                // True when any visible popup on the popup stack is a Popup whose content is a
                // MessageView, and not only the shared instance.
                return Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any(p => p is Popup && ((Popup)p).PopupContent is MessageView && p.IsVisible);
            }
        }

        public static void ShowError(string message, string secondLine = "")
        {
            ShowPopup(MessageTypes.Error, message, secondLine: secondLine);
        }

        public static void ShowMessage(string message, long duration = 0)
        {
            ShowPopup(MessageTypes.Informational, message, duration);
        }

        public static void ShowUpgradeMessage(string message)
        {
            ShowPopup(MessageTypes.Upgrade, message);
        }

        /// <summary>
        /// async void, so callers cannot await it. Errors inside are logged or swallowed and are
        /// never rethrown.
        /// </summary>
        private static async void ClosePopup()
        {
            try
            {
                // Removing the command first means taps on OK during the pop find no command, so
                // only one pop runs per close.
                popupInstance.ViewModel.PopupButton1TapCommand = null;

                TaskCompletionSource<bool> result = new TaskCompletionSource<bool>();
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await NavigationHelper.PopPopupAsync();
                        result.SetResult(true);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                        result.SetResult(false);
                    }
                });
                // Waits for the main-thread pop to finish or fail before the finally block
                // restores the command.
                var _ = await result.Task;
            }
            catch { }
            finally
            {
                // Restores the OK command even when the pop failed, so the next showing can still
                // be closed.
                popupInstance.ViewModel.PopupButton1TapCommand = new Command(ClosePopup);
            }
        }

        /// <summary>
        /// async void and exception-swallowing, so a failed showing is only logged. The work runs
        /// on the main thread because it touches views and the popup stack.
        /// </summary>
        private static async void ShowPopup(MessageTypes messageType, string message, long duration = 0, string secondLine = "")
        {
            try
            {
                TaskCompletionSource<bool> result = new TaskCompletionSource<bool>();
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        var messageView = popupInstance.PopupContent as MessageView;
                        // A new popup is pushed only when no message popup is on screen; otherwise
                        // the one already shown is reused.
                        if (!_isMessageVisible)
                        {
                            messageView.MessageType = messageType;
                            messageView.Message = message;
                            messageView.MessageSecondLine = secondLine;
                            popupInstance.IsVisible = true;
                            messageView.IsVisible = true;

                            // A duration of zero or less keeps the message until OK is tapped. For
                            // example, 3000 closes it after three seconds, if this showing of the
                            // message is still the top popup then.
                            var showing = ++_messageShowings;
                            if (duration > 0)
                            {
                                Device.StartTimer(TimeSpan.FromMilliseconds(duration), () =>
                                   {
                                       // Stale timers do nothing. For example, if message 1 has a
                                       // 3000 ms timer and message 2 is pushed after it closes,
                                       // the counter is 2, so message 1's timer leaves message 2
                                       // alone.
                                       if (showing == _messageShowings && Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault() == popupInstance)
                                       {
                                           popupInstance.IsVisible = false;
                                           ClosePopup();
                                       }
                                       return false;
                                   });
                            }
                            // Pushed last, after the view is filled and the timer is armed.
                            await NavigationHelper.PushPopupAsync(popupInstance);
                        }
                        else if (messageView.MessageType <= messageType)
                        {
                            // A message on screen is overwritten only when the new type is not
                            // lower in the MessageTypes ordering. A lower-ranked message that
                            // arrives meanwhile is dropped.
                            messageView.MessageType = messageType;
                            messageView.Message = message;
                            messageView.MessageSecondLine = secondLine;
                        }
                        result.SetResult(true);
                    }
                    catch (Exception e)
                    {
                        Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
                        result.SetResult(false);
                    }
                });
                var _ = await result.Task;
            }
            catch { }
        }
    }
}
