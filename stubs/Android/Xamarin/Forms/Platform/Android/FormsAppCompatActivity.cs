// Stands in for Xamarin.Forms' FormsAppCompatActivity: hosts the app, starts it and, as no renderer does it here,
// sends page Appearing/Disappearing, lays the pages out on the phone's screen and loads the web views that come on it.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        readonly List<Page> shown = new List<Page>();
        Application application;
        bool sleeping;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>
        /// The page on screen: the innermost current page under the main page (tabs and navigation pages are its parents).
        /// </summary>
        public Page CurrentPage => shown.LastOrDefault();

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
            EnablePlatform(application);
            application.DescendantAdded += (sender, e) =>
            {
                EnablePlatform(e.Element);
                if (e.Element is WebView webView)
                {
                    FormsWebViewClient.Show(webView);
                }
            };
            application.PropertyChanged += OnPropertyChanged;
            application.SendStart();
            ShowPages();
        }

        /// <summary>
        /// As Android's: the pages handle back first (a navigation page pops); at the root the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() != true)
            {
                base.OnBackPressed();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (!sleeping)
            {
                sleeping = true;
                application?.SendSleep();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (sleeping)
            {
                sleeping = false;
                application?.SendResume();
            }
        }

        /// <summary>
        /// What a renderer would do for each element: without it core neither measures nor lays out.
        /// </summary>
        static void EnablePlatform(Element element)
        {
            foreach (var visual in element.Descendants().Prepend(element).OfType<VisualElement>())
            {
                visual.IsPlatformEnabled = true;
            }
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) || e.PropertyName == nameof(NavigationPage.CurrentPage))
            {
                ShowPages();
            }
        }

        /// <summary>
        /// Pages that left the screen disappear (innermost first), then those now on it appear, and the screen is laid out.
        /// </summary>
        void ShowPages()
        {
            var pages = new List<Page>();
            for (var page = application.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                pages.Add(page);
                page.PropertyChanged -= OnPropertyChanged;
                page.PropertyChanged += OnPropertyChanged;
            }
            foreach (var page in Enumerable.Reverse(shown).Except(pages).ToList())
            {
                page.PropertyChanged -= OnPropertyChanged;
                page.SendDisappearing();
            }
            shown.Clear();
            shown.AddRange(pages);
            foreach (var page in pages)
            {
                page.SendAppearing();
                page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            }
        }
    }
}
