/*
 * Hosts the video section as a tabbed page whose tabs are five child pages created with the page.
 * The constructor hands each child's view model (except the promo page's) to this page's view
 * model, adds the tabs in a fixed order, and sets the tab colours. The view model's reset command
 * is bound to ResetTabIndex, which clears the thumbnail analysis and returns to the first tab. The
 * Appearing handler refreshes per-appearance state, and Dispose detaches it and disposes every
 * child page.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using ElroTra.Mobile.Data.Configuration;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoHomePage : BaseTabbedPage, IDisposable
    {
        /// <summary>
        /// Backed by BindingContext, so it reads null if the context holds any other type.
        /// </summary>
        public new VideoHomePageViewModel ViewModel
        {
            get
            {
                return this.BindingContext as VideoHomePageViewModel;
            }

            set
            {
                this.BindingContext = value;
            }
        }

        /// <summary>
        /// These child pages are built as field initializers, so they exist before the constructor
        /// body wires their view models.
        /// </summary>
        BestPracticesPage bestPracticePage = new BestPracticesPage { Title = "Best Practices" };
        VideoTagsPage tagsPage = new VideoTagsPage { Title = "Tags" };
        ThumbnailAnalyzerPage thumbnailsPage = new ThumbnailAnalyzerPage { Title = "Thumbnails" };
        PromoMaterialsPage promoMaterialsPage = new PromoMaterialsPage { Title = "Promo Materials" };
        VideolyticsPage videolyticsPage = new VideolyticsPage { Title = "Videolytics" };

        public VideoHomePage()
        {
            InitializeComponent();
            this.Appearing += VideoHomePage_Appearing;

            // ViewModel must already be a VideoHomePageViewModel after InitializeComponent, or
            // these assignments throw NullReferenceException.
            ViewModel.ViewModelForBestPractices = bestPracticePage.ViewModel;
            ViewModel.ViewModelForVideolytics = videolyticsPage.ViewModel;
            ViewModel.ViewModelForVideoTags = tagsPage.ViewModel;
            // The thumbnail view model is wired even when its tab is left out below, so the parent
            // view model can still load and reset it.
            ViewModel.ViewModelThumbnailAnalyzer = thumbnailsPage.ViewModel;
            VideoHome.Children.Add(bestPracticePage);
            VideoHome.Children.Add(tagsPage);
            // Tab order is Best Practices, Tags, Thumbnails only when the channel's license type
            // is not None, then Promo Materials and Videolytics.
            if (App.Instance.ContextChannel.LicenseType != LicenseTypes.None)
            {
                VideoHome.Children.Add(thumbnailsPage);
            }
            VideoHome.Children.Add(promoMaterialsPage);
            VideoHome.Children.Add(videolyticsPage);

            // Gives LoadViewModel a way to reset this page without the view model holding a
            // reference to it.
            ViewModel.ResetTabIndexCommand = new Command(ResetTabIndex);

            object unSelectedTabColor;
            // If the resource key is missing, the out value stays null and the default unselected
            // colour is kept; a non-Color value would make the cast throw.
            Xamarin.Forms.Application.Current.Resources.TryGetValue("TextColorLight_ApplicationBackgroundColor", out unSelectedTabColor);
            if (unSelectedTabColor != null)
            {
                UnselectedTabColor = (Color)unSelectedTabColor;
            }
            SelectedTabColor = Color.FromHex("#C32729");

            if (Device.RuntimePlatform == Device.Android)
            {
                // Moves the Android tab bar to the bottom of the screen.
                this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            }
            // BB-8064 picking up changes to the dark mode on iPhone - missed the picked up on load value
            else if (Device.RuntimePlatform == Device.iOS)
            {
                // Sets the starting colour from the stored setting; the Appearing handler later
                // replaces it with the detector's live value.
                if (ApplicationSettings.IsInDarkMode) 
                {
                    SelectedTabColor = Color.FromHex("#FFFFFF");
                }
            }
        }

        private void ResetTabIndex()
        {
            try
            {
                // While the reset runs the command is null, so a LoadViewModel call made during it
                // skips the reset rather than re-entering.
                ViewModel.ResetTabIndexCommand = null;

                ViewModel.ViewModelThumbnailAnalyzer?.ThumbnailAnalyzers.Clear();

                // Only assigns when needed, so no page change is raised if the first tab is
                // already showing.
                if (VideoHome.CurrentPage != bestPracticePage)
                {
                    VideoHome.CurrentPage = bestPracticePage;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Runs even after a logged failure, so a fresh command is always restored for the
                // next LoadViewModel.
                ViewModel.ResetTabIndexCommand = new Command(ResetTabIndex);
            }
        }

        /// <summary>
        /// Being async void, any exception would escape to the UI thread, so everything, including
        /// the awaited detector call, is kept inside the try.
        /// </summary>
        private async void VideoHomePage_Appearing(object sender, EventArgs e)
        {
            try
            {
                EventTracker.TrackEvent(MobileActionTypes.Video_Details_Load);

                // BB-8015 user tapped switching to background mode while analyzing...
                App.Instance.IsBackgroundProcessing = false;

                // BB-8064 detect when changing from default colors when the user changes from light/dark mode back and forth
                if (Device.RuntimePlatform == Device.iOS)
                {
                    // White in dark mode, back to the red selected color when leaving it.
                    var isInDarkMode = await DependencyService.Get<IDarkModeDetector>().IsInDarkMode();
                    SelectedTabColor = isInDarkMode ? Color.FromHex("#FFFFFF") : Color.FromHex("#C32729");
                }
            }
            catch(Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }

#region IDisposable Support

        public void Dispose()
        {
            this.Appearing -= VideoHomePage_Appearing;
            bestPracticePage.Dispose();
            tagsPage.Dispose();
            promoMaterialsPage.Dispose();
            videolyticsPage.Dispose();
            // Disposed even when it was never added as a tab, since the page is always created.
            thumbnailsPage.Dispose();
            base.Dispose();
        }

        #endregion

    }
}
