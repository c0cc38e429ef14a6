using System;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// Base for the app's content pages: the view model is the BindingContext, the page keeps
    /// clear of the status bar and home indicator, and it reports its orientation to the app.
    /// </summary>
    public class BasePage<T> : ContentPage, IBasePage, IDisposable where T : BasePageViewModel
    {
        private PageOrientations? _orientation;

        public BasePage()
        {
            if (ApplySystemPadding)
            {
                Padding = new Thickness(0, ApplicationSettings.SystemPaddingTop, 0, ApplicationSettings.SystemPaddingBottom);
            }
        }

        /// <summary>
        /// Pages that draw under the system bars (the login page) return false.
        /// </summary>
        public virtual bool ApplySystemPadding => true;

        public BaseNavigationPage BaseNavigationPage { get; set; }

        public virtual T ViewModel
        {
            get => BindingContext as T;
            set => BindingContext = value;
        }

        /// <summary>
        /// A page wider than tall is Horizontal. App.PageOrientation, which views bind to, is set
        /// and the view model told only when this page's orientation changes.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            try
            {
                var orientation = width > height ? PageOrientations.Horizontal : PageOrientations.Vertical;
                if (width <= 0 || height <= 0 || orientation == _orientation)
                {
                    return;
                }

                _orientation = orientation;
                App.Instance.PageOrientation = orientation;
                (ViewModel as IPageOrientationAware)?.PageOrientationUpdated(orientation);
            }
            catch (Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// List, edit and login view models drop their message and event subscriptions here.
        /// </summary>
        public void Dispose()
        {
            (ViewModel as IDisposable)?.Dispose();
        }
    }
}
