// Stands in for Xamarin.Forms' FormsWebViewClient on Android's WebView: the page at a WebView's source loads (its address
// is printed, the page is not drawn), the WebView hears Navigated as a loaded page raises it, and back, forward and
// reload go through the WebView's history.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Platform.Android
{
    internal class FormsWebViewClient
    {
        static readonly ConditionalWeakTable<WebView, FormsWebViewClient> clients = new ConditionalWeakTable<WebView, FormsWebViewClient>();

        readonly WebView webView;
        readonly List<string> history = new List<string>();
        int current = -1;

        FormsWebViewClient(WebView webView)
        {
            this.webView = webView;
            webView.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName && OnScreen())
                {
                    Load();
                }
            };
            webView.GoBackRequested += (sender, e) => Go(current - 1, WebNavigationEvent.Back);
            webView.GoForwardRequested += (sender, e) => Go(current + 1, WebNavigationEvent.Forward);
            webView.ReloadRequested += (sender, e) => Go(current, WebNavigationEvent.Refresh);
        }

        /// <summary>
        /// A WebView that comes on screen loads its source, as the one a new renderer makes for it does.
        /// </summary>
        public static void Show(WebView webView) => clients.GetValue(webView, view => new FormsWebViewClient(view)).Load();

        /// <summary>
        /// Once its page has left the screen the WebView has no renderer, and a source set on it loads when it comes back.
        /// </summary>
        bool OnScreen()
        {
            Element element = webView;
            while (element != null && !(element is Application))
            {
                element = element.Parent;
            }
            return element != null;
        }

        void Load()
        {
            if (webView.Source is UrlWebViewSource source)
            {
                history.RemoveRange(current + 1, history.Count - current - 1);
                history.Add(source.Url);
                Go(history.Count - 1, WebNavigationEvent.NewPage);
            }
        }

        /// <summary>
        /// The page loads after the call, on the main thread, as a browser's does.
        /// </summary>
        void Go(int index, WebNavigationEvent navigationEvent)
        {
            if (index < 0 || index >= history.Count)
            {
                return;
            }
            current = index;
            var url = history[index];
            MainLooper.Post(() =>
            {
                Console.WriteLine("[webview] " + url);
                var controller = (IWebViewController)webView;
                controller.CanGoBack = index > 0;
                controller.CanGoForward = index < history.Count - 1;
                controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, webView.Source, url, WebNavigationResult.Success));
            });
        }
    }
}
