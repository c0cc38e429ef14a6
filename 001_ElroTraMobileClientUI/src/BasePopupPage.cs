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
                // disappears.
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
            // SetResult throws if the source already completed, as on a second disappearance; that
            // exception is swallowed here.
            try
            {
                lock (taskCompletionSourceLock)
                {
                    if (taskCompletionSource != null)
                    {
                        taskCompletionSource.SetResult(true);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
