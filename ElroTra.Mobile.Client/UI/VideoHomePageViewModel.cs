/*
 * Acts as the view model for the tabbed video page, holding the child tab view models the page
 * assigns and a bindable command the page supplies. LoadViewModel first runs that command, if
 * present and executable, to reset the page, then loads the four child view models in turn.
 */
namespace ElroTra.Mobile.Client.UI
{
    public class VideoHomePageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Defaults to null and binds one-way, so it stays unset until the page assigns it.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty ResetTabIndexCommandProperty = Xamarin.Forms.BindableProperty.Create("ResetTabIndexCommand", typeof(System.Windows.Input.ICommand), typeof(VideoHomePageViewModel),null, Xamarin.Forms.BindingMode.OneWay);

        public System.Windows.Input.ICommand ResetTabIndexCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ResetTabIndexCommandProperty); }
            set { SetValue(ResetTabIndexCommandProperty, value); }
        }

        public BestPracticesPageViewModel ViewModelForBestPractices { get; set; }

        public VideolyticsPageViewModel ViewModelForVideolytics { get; set; }

        public VideoTagsPageViewModel ViewModelForVideoTags { get; set; }

        public ThumbnailAnalyzerViewModel ViewModelThumbnailAnalyzer { get; set; }

        public void LoadViewModel()
        {
            // The page nulls this command while a reset is in progress, so a null check is needed
            // here.
            if (ResetTabIndexCommand != null)
            {
                if (ResetTabIndexCommand.CanExecute(null))
                {
                    ResetTabIndexCommand.Execute(null);
                }
            }
            // All four child view models must be set by the page first, or these calls throw
            // NullReferenceException.
            ViewModelForBestPractices.LoadViewModel();
            ViewModelForVideoTags.LoadViewModel();
            ViewModelForVideolytics.LoadViewModel();
            ViewModelThumbnailAnalyzer.LoadViewModel();
        }
    }
}
