/*
 * Shows one web address in a WebView, with back, forward, home and refresh commands and a loading
 * state. The page's binding context is the view model. Each time the page appears, it copies the
 * view model's title to the navigation title view, hands its WebView to the view model and records
 * a load event with the URL. The view model's commands then act on that WebView on the main
 * thread. Dispose blanks the WebView and unhooks the Appearing handler.
 */
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public class WebPageViewModel : BasePageViewModel
    {
        public static readonly BindableProperty GoBackCommandProperty = BindableProperty.Create(nameof(GoBackCommand), typeof(ICommand), typeof(WebPageViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty GoForwardCommandProperty = BindableProperty.Create(nameof(GoForwardCommand), typeof(ICommand), typeof(WebPageViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty GoHomeCommandProperty = BindableProperty.Create(nameof(GoHomeCommand), typeof(ICommand), typeof(WebPageViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty NavigatedCommandProperty = BindableProperty.Create(nameof(NavigatedCommand), typeof(ICommand), typeof(WebPageViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(WebPageViewModel), null, BindingMode.TwoWay);

        public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(nameof(PageTitle), typeof(string), typeof(WebPageViewModel), null, BindingMode.TwoWay);
        /// <summary>
        /// Url starts as "about:blank", so GoHome before LoadViewModel loads an empty page rather
        /// than a null source.
        /// </summary>
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(WebPageViewModel), "about:blank", BindingMode.TwoWay);

        public ICommand GoBackCommand { get => (ICommand)GetValue(GoBackCommandProperty); set => SetValue(GoBackCommandProperty, value); }
        public ICommand GoForwardCommand { get => (ICommand)GetValue(GoForwardCommandProperty); set => SetValue(GoForwardCommandProperty, value); }
        public ICommand GoHomeCommand { get => (ICommand)GetValue(GoHomeCommandProperty); set => SetValue(GoHomeCommandProperty, value); }
        public ICommand NavigatedCommand { get => (ICommand)GetValue(NavigatedCommandProperty); set => SetValue(NavigatedCommandProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public string PageTitle { get => (string)GetValue(PageTitleProperty); set => SetValue(PageTitleProperty, value); }

        public string Url { get => (string)GetValue(UrlProperty); set => SetValue(UrlProperty, value); }
        /// <summary>
        /// This is a plain property, not a bindable one. It stays null until the page's Appearing
        /// handler sets it, so a command run before then throws inside its try and is only logged.
        /// </summary>
        public WebView MainWebView { get; set; }

        public WebPageViewModel()
        {
            GoBackCommand = new Command(GoBack);
            GoForwardCommand = new Command(GoForward);
            RefreshCommand = new Command(Refresh);
            GoHomeCommand = new Command(GoHome);
            // The generic command receives the WebNavigatedEventArgs from the binding, but
            // Navigated never reads them.
            NavigatedCommand = new Command<WebNavigatedEventArgs>(Navigated);
            PrimaryLoadingText = "Loading page...";
        }

        /// <summary>
        /// The command is set to null before the work is marshalled, so a bound control has no
        /// command while the call is pending. The finally block always installs a fresh Command,
        /// even after a logged failure.
        /// </summary>
        private async void GoBack()
        {
            GoBackCommand = null;
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    MainWebView.GoBack();
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    GoBackCommand = new Command(GoBack);
                }
            });
        }

        /// <summary>
        /// Same null-then-restore pattern as GoBack, applied to the forward history.
        /// </summary>
        private async void GoForward()
        {
            GoForwardCommand = null;
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    MainWebView.GoForward();
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    GoForwardCommand = new Command(GoForward);
                }
            });
        }

        /// <summary>
        /// Home means the view model's Url, not the first entry in the browser history. Assigning
        /// the string to Source uses the implicit conversion to a URL source.
        /// </summary>
        private async void GoHome()
        {
            GoHomeCommand = null;
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    MainWebView.Source = Url;
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    GoHomeCommand = new Command(GoHome);
                }
            });
        }

        /// <summary>
        /// Stores the values only and starts no navigation. PageTitle is read when the page
        /// appears, so call this before then for the title to show.
        /// </summary>
        public void LoadViewModel(string pageTitle, string url)
        {
            PageTitle = pageTitle;
            Url = url;
        }

        private void Navigated(WebNavigatedEventArgs e)
        {
            try
            {
                // The event args are ignored, so the busy state clears after every finished
                // navigation, whether it succeeded or failed.
                IsBusy = false;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, false);
            }
        }

        private async void Refresh()
        {
            // Same null-then-restore pattern as GoBack, reloading whatever the WebView currently
            // shows.
            RefreshCommand = null;
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    MainWebView.Reload();
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
                }
                finally
                {
                    RefreshCommand = new Command(Refresh);
                }
            });
        }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebPage : BasePage<WebPageViewModel>, System.IDisposable
    {
        /// <summary>
        /// The view model lives in BindingContext. The as cast yields null if the context holds
        /// some other type.
        /// </summary>
        public override WebPageViewModel ViewModel { get { return BindingContext as WebPageViewModel; } set { BindingContext = value; } }

        public WebPage()
        {
            try
            {
                InitializeComponent();

                // Setup waits for Appearing rather than running in the constructor. It then runs
                // again on each reappearance, so the title and WebView reference are refreshed
                // each time.
                Appearing += WebPage_Appearing;
            }
            catch (System.Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex, false);
            }
        }

        private void WebPage_Appearing(object sender, System.EventArgs e)
        {
            try
            {
                // The navigation title view is shared, so it is rewritten on every appearance to
                // show this page's title.
                NavigationHelper.CurrentNavigationPage.TitleView.Title = ViewModel.PageTitle;

                // Until this assignment runs, every command that touches MainWebView fails and is
                // logged.
                ViewModel.MainWebView = MainWebView;

                // The current Url, or an empty string, is passed along with the load action.
                EventTracker.TrackEvent(Proxies.Enums.MobileActionTypes.MobileApplication_WebPage_Load, ViewModel?.Url ?? "");
            }
            catch (System.Exception ex)
            {
                Logger.LogError(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// The source is set to "about:blank" first so the WebView drops the loaded page before the
        /// handler is unhooked and the base class disposes.
        /// </summary>
        public new void Dispose()
        {
            MainWebView.Source = "about:blank";

            Appearing -= WebPage_Appearing;

            base.Dispose();
        }
    }
}
