using System;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Tab host shown inside a BaseNavigationPage (channel home, video home).
    /// </summary>
    public class BaseTabbedPage : TabbedPage, IBasePage, IDisposable
    {
        public BaseNavigationPage BaseNavigationPage { get; set; }

        public void Dispose()
        {
            (BindingContext as IDisposable)?.Dispose();
        }
    }
}
