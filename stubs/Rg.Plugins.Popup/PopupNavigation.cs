// Stands in for Rg.Plugins.Popup's PopupNavigation (the stack of open popups).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => popupStack.AsReadOnly();

        /// <summary>
        /// animate is ignored and nothing is drawn; Rg.Plugins.Popup renders the popup over the app
        /// and plays its Animation when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            // The popup joins the main page's tree so its DynamicResources and styles resolve.
            popupStack.Add(page);
            page.Parent = Application.Current?.MainPage;
            ((IPageController)page).SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count == 0)
            {
                throw new InvalidOperationException("No popup to pop.");
            }
            var page = popupStack[popupStack.Count - 1];
            popupStack.Remove(page);
            ((IPageController)page).SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (popupStack.Count > 0)
            {
                await PopAsync(animate);
            }
        }
    }
}
