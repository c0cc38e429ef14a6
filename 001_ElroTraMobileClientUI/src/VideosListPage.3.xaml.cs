using System;
using System.Threading.Tasks;
using ElroTra.Mobile.Client.UI.CustomControls;
using ElroTra.Mobile.Data.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideosListPage : BasePage<VideosListPageViewModel>
    {
        public VideosListPage()
        {
            InitializeComponent();

            //Hide large video collection view and get smaller videos
            CustomCollectionView.IsVisible = false;
            // The call is not awaited, so the constructor returns as soon as this method reaches
            // its first await. The profile and video loading finish later.
            GetLogedInUserProfile();
        }

        /// <summary>
        /// This is async void, so callers cannot observe its completion or its exceptions. Every
        /// failure reached inside the try is caught and only written to debug output.
        /// </summary>
        private async void GetLogedInUserProfile()
        {
            try
            {
                // Connectivity is sampled once, when the page is constructed. A connection that
                // appears or drops later does not rerun this method.
                bool HasConnection = Connectivity.NetworkAccess == NetworkAccess.Internet;

                if (HasConnection)
                {
                    // Awaiting this delay makes the rest of the method run after the constructor
                    // has returned, once the view model behind ViewModel is in use by the page.
                    await Task.Delay(100);
                    // The profile load is awaited first, so the videos are requested only after it
                    // completes without throwing. If it throws, the catch below is reached and no
                    // videos are requested.
                    await ViewModel.GetUserProfileCommand.ExecuteAsync();
                    // Execute is not awaited, so this method does not wait for the video load.
                    // Anything that load throws does not reach the catch below.
                    ViewModel.GetVideosCommand.Execute(null);
                }
                else
                {
                    // The offline state is shown only when NetworkAccess is not exactly Internet.
                    // Values such as ConstrainedInternet or Local also land here.
                    OnNoInternetConnectionState();
                }
            }
            catch (Exception e)
            {
                //Track Locally
                System.Diagnostics.Debug.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// This can run many times as the page is sized, for example on rotation. Each call
        /// replaces the sizing strategy, the items layout and the template. The new template uses
        /// the width from that call.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // The closure below captures this width, so frames built from this template use the
            // page width at the moment the template was created.
            double ItemWidth = width;

            // Every item is measured rather than sized from the first one, so rows whose labels
            // wrap can differ in height.
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems;
            // Single column, vertical. The 15 unit spacing applies between rows and between
            // columns.
            ItemsLayout = new GridItemsLayout(1, ItemsLayoutOrientation.Vertical)
            {
                HorizontalItemSpacing = 15,
                VerticalItemSpacing = 15

            };

            // The factory runs once for each item view the collection creates, so every row gets
            // its own set of controls and bindings.
            ItemTemplate = new DataTemplate(() =>
            {
                // Most children take the parent's full width and height through their constraints
                // and are placed only by x and y. Their offsets, given below, are the only thing
                // keeping them apart.
                RelativeLayout relativeLayout = new RelativeLayout
                {
                    WidthRequest = 50,
                    HeightRequest = 50
                };

                BindableImage videoThumbnailImage = new BindableImage
                {
                    Aspect = Aspect.AspectFill
                };
                videoThumbnailImage.SetBinding<Video>(BindableImage.SourceProperty, c => c.ThumbnailOrDefault);
                // The thumbnail and the overlay box share the same origin and size, with the box
                // added later. The box therefore draws over the thumbnail and tints it with
                // DarkTransparentBackground.
                relativeLayout.Children.Add(videoThumbnailImage,
                    xConstraint: Constraint.Constant(0),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BoxView boxView = new BoxView
                {
                    BackgroundColor = (Color)Application.Current.Resources["DarkTransparentBackground"],
                    CornerRadius = new CornerRadius(10)
                };

                relativeLayout.Children.Add(boxView,
                    xConstraint: Constraint.Constant(0),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                // WidthRequest is the page width captured in ItemWidth, not the width of the cell.
                Frame backgroundFrame = new Frame
                {
                    HasShadow = false,
                    WidthRequest = ItemWidth,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions=LayoutOptions.Center,
                    Padding = new Thickness(15, 12),
                    BorderColor = Color.Transparent,
                    CornerRadius = 10,
                    Content = relativeLayout,
                    BackgroundColor = (Color)Application.Current.Resources["DarkTransparentBackground"]
                };

                relativeLayout.Children.Add(backgroundFrame,
                    xConstraint: Constraint.Constant(0),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel titleLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["TitleBoldBodyText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"],
                    Margin = new Thickness(5, 0, 50, 0)
                };
                titleLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.Title);

                // The right margin of 50 keeps the title text out of the last 50 units of its
                // full-width area.
                relativeLayout.Children.Add(titleLabel,
                    xConstraint: Constraint.Constant(75),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableImage titlePrivacyImage = new BindableImage
                {
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                // The image source binds to Privacy. Several icons below bind to the same
                // property, so they all show the same privacy image.
                titlePrivacyImage.SetBinding<Video>(BindableImage.SourceProperty, c => c.Privacy);
                relativeLayout.Children.Add(titlePrivacyImage,
                    xConstraint: Constraint.Constant(75),
                    yConstraint: Constraint.Constant(70),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel viewCountLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["BodyText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                viewCountLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.Views);
                relativeLayout.Children.Add(viewCountLabel,
                    xConstraint: Constraint.Constant(85),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel viewCountChangeLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                viewCountChangeLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.ViewChange);
                relativeLayout.Children.Add(viewCountChangeLabel,
                    xConstraint: Constraint.Constant(90),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableImage viewCountChangeIconImage = new BindableImage
                {
                    HeightRequest = 16,
                    WidthRequest = 16,
                    HorizontalOptions = LayoutOptions.Start
                };
                // This binds to the same ViewChange value as the label above, this time as an
                // image source.
                viewCountChangeIconImage.SetBinding<Video>(BindableImage.SourceProperty, c => c.ViewChange);
                relativeLayout.Children.Add(viewCountChangeIconImage,
                    xConstraint: Constraint.Constant(110),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableImage visibilityIcon = new BindableImage
                {
                    Margin = 1.5,
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                visibilityIcon.SetBinding<Video>(BindableImage.SourceProperty, c => c.Privacy);
                relativeLayout.Children.Add(visibilityIcon,
                    xConstraint: Constraint.Constant(75),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel commentAmountLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                commentAmountLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.CommentCount);
                relativeLayout.Children.Add(commentAmountLabel,
                    xConstraint: Constraint.Constant(95),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                // The text is a fixed resource string rather than a binding, so it is identical in
                // every row. The cast requires the resource CommentsTitle to be a string.
                BindableLabel textLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    Text = (string)Application.Current.Resources["CommentsTitle"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                relativeLayout.Children.Add(textLabel,
                    xConstraint: Constraint.Constant(100),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel likesCountLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                likesCountLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.Likes);
                relativeLayout.Children.Add(likesCountLabel,
                    xConstraint: Constraint.Constant(85),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel dislikesLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                dislikesLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.Dislikes);
                relativeLayout.Children.Add(dislikesLabel,
                    xConstraint: Constraint.Constant(95),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableImage privacyStatusImage = new BindableImage
                {
                    Margin = new Thickness(0, 5, 10, 0),
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                privacyStatusImage.SetBinding<Video>(BindableImage.SourceProperty, c => c.Privacy);
                relativeLayout.Children.Add(privacyStatusImage,
                    xConstraint: Constraint.Constant(200),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));


                // This is a constant, so both colours below are fixed for every row and do not
                // depend on the video. With 200, CalculateVideoRateColor returns Yellow, since 200
                // is not below 200 but is below 500. With 200, calculateLikeRateColor returns
                // Blue, since 200 is not below 91.
                const double ItemHeightRate = 200;

                // The negative top margin of -10 pulls the bar up, closer to the element above it.
                // A WidthRequest of 1 together with Start alignment leaves the width to the
                // relative constraint.
                BindableProgressBar videoRateProgressBar = new BindableProgressBar
                {
                    Margin = new Thickness(0, -10, 0, 0),
                    ProgressColor = CalculateVideoRateColor(ItemHeightRate),
                    HeightRequest = 3,
                    WidthRequest = 1,
                    HorizontalOptions = LayoutOptions.Start,
                };
                // Progress is bound to EngagementRateColor. The colour itself is fixed at creation
                // time above and does not follow the binding.
                videoRateProgressBar.SetBinding<Video>(BindableProgressBar.ProgressProperty, c => c.EngagementRateColor);
                relativeLayout.Children.Add(videoRateProgressBar,
                    xConstraint: Constraint.Constant(75),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel videoRateLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"],
                    WidthRequest = 20,
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, -10, 10, 0)
                };

                videoRateLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.EngagementRateDescription);
                relativeLayout.Children.Add(videoRateLabel,
                    xConstraint: Constraint.Constant(10),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                // Its top margin of -13 differs from the -10 on the engagement bar, so the two
                // bars sharing x 75 and y 50 are offset vertically by 3 units.
                BindableProgressBar likeRateProgressBar = new BindableProgressBar
                {
                    Margin = new Thickness(0, -13, 0, 0),
                    ProgressColor = calculateLikeRateColor(ItemHeightRate),
                    HeightRequest = 3,
                    WidthRequest = 1,
                    HorizontalOptions = LayoutOptions.Start,
                };
                // Progress is bound to LikePercentColor, while the bar colour stays the constant
                // computed above.
                likeRateProgressBar.SetBinding<Video>(BindableProgressBar.ProgressProperty, c => c.LikePercentColor);
                relativeLayout.Children.Add(likeRateProgressBar,
                    xConstraint: Constraint.Constant(75),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                // The margins match the like-rate bar so the description lines up with it at x 10.
                BindableLabel likeRateDescription = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"],
                    WidthRequest = 20,
                    FontSize = 10,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, -13, 10, 0)
                };

                likeRateDescription.SetBinding<Video>(BindableLabel.TextProperty, c => c.LikePercentDescription);
                relativeLayout.Children.Add(likeRateDescription,
                    xConstraint: Constraint.Constant(10),
                    yConstraint: Constraint.Constant(50),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableImage dislikeIconImage = new BindableImage
                {
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                dislikeIconImage.SetBinding<Video>(BindableImage.SourceProperty, c => c.Privacy);
                relativeLayout.Children.Add(dislikeIconImage,
                    xConstraint: Constraint.Constant(85),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableImage likeIconImage = new BindableImage
                {
                    HeightRequest = 16,
                    WidthRequest = 16
                };
                likeIconImage.SetBinding<Video>(BindableImage.SourceProperty, c => c.Privacy);
                relativeLayout.Children.Add(likeIconImage,
                    xConstraint: Constraint.Constant(95),
                    yConstraint: Constraint.Constant(60),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

                BindableLabel datePublishedLabel = new BindableLabel
                {
                    Style = (Style)Application.Current.Resources["GeneralText"],
                    TextColor = (Color)Application.Current.Resources["BodyText"]
                };
                datePublishedLabel.SetBinding<Video>(BindableLabel.TextProperty, c => c.DatePublished);
                relativeLayout.Children.Add(datePublishedLabel,
                    xConstraint: Constraint.Constant(75),
                    yConstraint: Constraint.Constant(80),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
                
                return relativeLayout;
            });
        }

        /// <summary>
        /// The thresholds are checked in ascending order and the first match wins. Each bound is
        /// exclusive: 499.9 gives Yellow and 500 gives Orange. Negative values give Red, and 9000
        /// or more gives Blue.
        /// </summary>
        private Color CalculateVideoRateColor(double itemHeightRate)
        {
            if (itemHeightRate < 200)
                return Color.Red;
            else if (itemHeightRate < 500)
                return Color.Yellow;
            else if (itemHeightRate < 1000)
                return Color.Orange;
            else if (itemHeightRate < 2000)
                return Color.Green;
            else if (itemHeightRate < 4000)
                return Color.Pink;
            else if (itemHeightRate < 9000)
                return Color.Purple;
            else 
                return Color.Blue;
        }

        /// <summary>
        /// The checks are ascending with exclusive upper bounds, and the first match wins. For
        /// example, 82 gives Yellow and 83 gives Orange. Anything below 80, including negatives,
        /// gives Red, and 91 or more gives Blue.
        /// </summary>
        private Color calculateLikeRateColor(double itemWidthRate)
        {
            if (itemWidthRate < 80)
                return Color.Red;
            else if (itemWidthRate < 83)
                return Color.Yellow;
            else if (itemWidthRate < 85)
                return Color.Orange;
            else if (itemWidthRate < 87)
                return Color.Green;
            else if (itemWidthRate < 89)
                return Color.Pink;
            else if (itemWidthRate < 91)
                return Color.Purple;
            else
                return Color.Blue;
        }
    }
}
