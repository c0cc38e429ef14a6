using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Popup page whose PopupClosedTask completes once the page disappears, so callers can await
    /// the popup closing.
    /// </summary>
    public class BasePopupPage : PopupPage
    {
        TaskCompletionSource<bool> taskCompletionSource;

        private object taskCompletionSourceLock = new object();

        // The Task to await   
        public Task PopupClosedTask
        {
            get
            {
                // Created lazily under the lock, so every caller gets the same Task until the page
                // disappears; the next showing of the page gets a new one.
                lock (taskCompletionSourceLock)
                {
                    if (taskCompletionSource == null)
                    {
                        taskCompletionSource = new TaskCompletionSource<bool>();
                    }
                    return taskCompletionSource.Task;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The completed source is dropped, so a page shown again is awaited until it closes
            // again. Any exception from SetResult is swallowed here.
            try
            {
                lock (taskCompletionSourceLock)
                {
                    if (taskCompletionSource != null)
                    {
                        taskCompletionSource.SetResult(true);
                        taskCompletionSource = null;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
