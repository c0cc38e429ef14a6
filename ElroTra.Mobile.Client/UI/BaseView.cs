using System;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Base for the app's views; their BindingContext is inherited from the page that hosts them.
    /// </summary>
    public class BaseView : ContentView, IDisposable
    {
        /// <summary>
        /// The view owns nothing to release; subclasses detach their own handlers and call this.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
