/*
 * Shows statistics for the current video of the current channel as bindable properties of a page
 * view model. LoadViewModel reads the channel and video from App.Instance, passes their counts and
 * text to VideolyticsService, and stores each result in a bindable property so that bound views
 * update. RefreshCommand runs LoadViewModel again. If either context object is null, nothing is
 * assigned and any earlier values stay on screen.
 */
using System.Linq;
using ElroTra.Mobile.Services;
using Xamarin.Forms;

namespace ElroTra.Mobile.Client.UI
{
    public class VideolyticsPageViewModel : BasePageViewModel
    {
        #region Bindable Properties
        /// <summary>
        /// None of these properties gives a default value, so until the first successful load the
        /// string properties read as null.
        /// </summary>
        public static readonly BindableProperty EngagementRateColorProperty =
            BindableProperty.Create(nameof(EngagementRateColor), typeof(Color), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty EngagementRateStringProperty =
            BindableProperty.Create(nameof(EngagementRateString), typeof(string), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty LikePercentColorProperty =
            BindableProperty.Create(nameof(LikePercentColor), typeof(Color), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty LikeRatioStringProperty =
            BindableProperty.Create(nameof(LikeRatioString), typeof(string), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty PercentOfChannelViewsProperty =
            BindableProperty.Create(nameof(PercentOfChannelViews), typeof(string), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty PublishedDateProperty =
            BindableProperty.Create(nameof(PublishedDate), typeof(string), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty TagsInDescriptionProperty =
            BindableProperty.Create(nameof(TagsInDescription), typeof(int), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty TagsInTitleProperty =
            BindableProperty.Create(nameof(TagsInTitle), typeof(int), typeof(VideolyticsPageViewModel));

        public static readonly BindableProperty ViewsPerCommentProperty =
            BindableProperty.Create(nameof(ViewsPerComment), typeof(decimal), typeof(VideolyticsPageViewModel));
        #endregion

        #region Bindable Property Accessors
        /// <summary>
        /// Each accessor goes through GetValue and SetValue so that the bindable-property system
        /// raises the change notification, and each cast relies on the type passed to
        /// BindableProperty.Create for the same property.
        /// </summary>
        public Color EngagementRateColor
        {
            get { return (Color)GetValue(EngagementRateColorProperty); }
            set { SetValue(EngagementRateColorProperty, value); }
        }

        public string EngagementRateString
        {
            get { return (string)GetValue(EngagementRateStringProperty); }
            set { SetValue(EngagementRateStringProperty, value); }
        }

        public Color LikePercentColor
        {
            get { return (Color)GetValue(LikePercentColorProperty); }
            set { SetValue(LikePercentColorProperty, value); }
        }

        public string LikeRatioString
        {
            get { return (string)GetValue(LikeRatioStringProperty); }
            set { SetValue(LikeRatioStringProperty, value); }
        }

        public string PercentOfChannelViews
        {
            get { return (string)GetValue(PercentOfChannelViewsProperty); }
            set { SetValue(PercentOfChannelViewsProperty, value); }
        }

        public string PublishedDate
        {
            get { return (string)GetValue(PublishedDateProperty); }
            set { SetValue(PublishedDateProperty, value); }
        }

        public int TagsInDescription
        {
            get { return (int)GetValue(TagsInDescriptionProperty); }
            set { SetValue(TagsInDescriptionProperty, value); }
        }

        public int TagsInTitle
        {
            get { return (int)GetValue(TagsInTitleProperty); }
            set { SetValue(TagsInTitleProperty, value); }
        }

        public decimal ViewsPerComment
        {
            get { return (decimal)GetValue(ViewsPerCommentProperty); }
            set { SetValue(ViewsPerCommentProperty, value); }
        }

        /// <summary>
        /// The empty panel's swipe-down computes the figures again.
        /// </summary>
        public System.Windows.Input.ICommand RefreshCommand => new Command(LoadViewModel);
        #endregion

        #region Constructor
        /// <summary>
        /// Sets the note that the inherited EmptyPanelNote property holds for the page's empty
        /// panel.
        /// </summary>
        public VideolyticsPageViewModel()
        {
            EmptyPanelNote = "Videolytics are only available for Public videos.";
        }
        #endregion

        #region Lifecycle Events
        /// <summary>
        /// Both the initial load and RefreshCommand call this method, so it recomputes every figure
        /// from whatever context is current at that moment.
        /// </summary>
        public override void LoadViewModel()
        {
            var currentChannel = App.Instance.ContextChannel;
            var currentVideo = App.Instance.ContextVideo;

            // Both objects are required because only PercentOfChannelViews uses the channel, but
            // all the assignments sit inside this one check.
            if (currentChannel != null && currentVideo != null)
            {
                // The engagement text and its color are computed from the same three counts
                // (views, likes and comments), so the two always describe the same figures.
                EngagementRateString = VideolyticsService.GetEngagementRateString(currentVideo.Views, currentVideo.Likes, currentVideo.CommentCount);
                EngagementRateColor = VideolyticsService.GetEngagementRateColor(currentVideo.Views, currentVideo.Likes, currentVideo.CommentCount);
                // The like color and the like ratio text both come from the likes and dislikes
                // counts.
                LikePercentColor = VideolyticsService.GetLikePercentColor(currentVideo.Likes, currentVideo.Dislikes);
                LikeRatioString = VideolyticsService.GetLikeRatioString(currentVideo.Likes, currentVideo.Dislikes);
                // The channel's total video views are passed first and this video's views second.
                PercentOfChannelViews = VideolyticsService.GetPercentOfChannelViews(currentChannel.VideoViewsCount, currentVideo.Views);
                // ToShortDateString formats the date with the short date pattern of the current
                // culture.
                PublishedDate = currentVideo.DatePublished.ToShortDateString();
                // Only each tag's TagValue is passed, as a new list, and the same tag values are
                // then checked against the title on the next line.
                TagsInDescription = VideolyticsService.GetTagsInTextCount(currentVideo.Description, currentVideo.TagsList.Select(tl => tl.TagValue).ToList());
                TagsInTitle = VideolyticsService.GetTagsInTextCount(currentVideo.Title, currentVideo.TagsList.Select(tl => tl.TagValue).ToList());
                // Takes the views and comment counts and stores the result as a decimal.
                ViewsPerComment = VideolyticsService.GetViewsPerComment(currentVideo.Views, currentVideo.CommentCount);
            }
        }
        #endregion       
    }
}
