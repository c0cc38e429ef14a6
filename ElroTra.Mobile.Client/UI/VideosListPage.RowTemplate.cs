/*
 * Builds the visual tree for one row of the videos list in code, and looks up the shared
 * converters its bindings use. LoadDataTemplate creates a fresh grid on every call, with a
 * tappable thumbnail on the left, a tappable block of title, statistics and privacy text in the
 * middle, and a tappable date-and-menu column on the right. Every display element binds to the
 * row's own item. The tap commands bind through VideosList to its binding context and pass the
 * item as the command parameter. GetStaticResource supplies each converter, checking the page's
 * resources before the application's.
 */
using FFImageLoading.Forms;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class VideosListPage : BasePage<VideosListPageViewModel>
    {
        /// <summary>
        /// Each call builds a new, independent set of views, so rows share nothing except the
        /// converter instances from resources and the VideosList binding source. The returned
        /// object is the root Grid.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Columns are 70 fixed, star and 50 fixed, so only the middle column grows with screen
            // width. Rows are a 5-unit top gap, a star content row and a 25-unit bottom gap. All
            // three content stacks go in row 1.
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });

            // Each row grid gets its own name scope, so the names registered below, such as
            // "VideoCachedImage", are unique per row. FindByName on a row grid can then locate
            // that row's own image or views label.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(grid, nameScope);

            StackLayout thumbnailTapStack = new StackLayout();
            // The binding source is the VideosList control rather than the row. The path
            // "BindingContext.ItemSelectedCommand" therefore reads the command from the list's
            // binding context, not from the video item that is this row's context.
            thumbnailTapStack.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: VideosList));
            // The "." path passes the row's whole item as the command parameter, so the command
            // knows which video was tapped.
            thumbnailTapStack.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

            CachedImage thumbnailImage = new CachedImage();
            nameScope.RegisterName("VideoCachedImage", thumbnailImage);
            // StyleId repeats the registered name, so code that reads StyleId instead of the name
            // scope sees the same identifier.
            thumbnailImage.StyleId = "VideoCachedImage";
            // The row is set on the tap stack, not the image, because the stack is the grid child.
            // Its column stays at the default 0, the 70-wide column, which fits the 59-wide image.
            thumbnailTapStack.SetValue(Grid.RowProperty, 1);
            thumbnailImage.WidthRequest = 59;
            thumbnailImage.HorizontalOptions = LayoutOptions.Center;
            thumbnailImage.VerticalOptions = LayoutOptions.Start;
            // With FFImageLoading downsampling turned off, the image is not scaled down to the
            // view's size when it is decoded.
            thumbnailImage.DownsampleToViewSize = false;
            thumbnailImage.Margin = new Thickness(0, 5, 0, 10);
            // The converter is looked up by key when the row is built. If neither the page nor the
            // application defines "ffImageSourceConverter", building the row fails.
            thumbnailImage.SetBinding(CachedImage.SourceProperty, new Binding("ThumbnailOrDefault", converter: (IValueConverter)GetStaticResource("ffImageSourceConverter")));

            thumbnailTapStack.Children.Add(thumbnailImage);
            grid.Children.Add(thumbnailTapStack);

            // The middle column stacks, in order, the title, the views block, the comment and like
            // counts, the engagement and like-percent rows, and the privacy label.
            StackLayout ElroTraGesturedetailstack = new StackLayout();
            ElroTraGesturedetailstack.SetValue(Grid.ColumnProperty, 1);
            ElroTraGesturedetailstack.SetValue(Grid.RowProperty, 1);
            // Uses the same command and parameter as the thumbnail, so tapping either the image or
            // the details selects the item.
            ElroTraGesturedetailstack.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: VideosList));
            ElroTraGesturedetailstack.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

            Label ElroTraVideoTitleLabel = new Label();
            ElroTraVideoTitleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            ElroTraVideoTitleLabel.TextColor = Color.Black;
            ElroTraVideoTitleLabel.Margin = new Thickness(2, 0, 5, 0); ElroTraVideoTitleLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            ElroTraVideoTitleLabel.VerticalOptions = LayoutOptions.Start;
            ElroTraVideoTitleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            ElroTraVideoTitleLabel.VerticalTextAlignment = TextAlignment.Center;
            // WordWrap lets long titles take several lines. The star-height row grows to fit them,
            // between the fixed 5 and 25 gaps.
            ElroTraVideoTitleLabel.LineBreakMode = LineBreakMode.WordWrap;

            ElroTraGesturedetailstack.Children.Add(ElroTraVideoTitleLabel);

            StackLayout videoInfoSP = new StackLayout();
            // Hidden when Privacy is "Private". LikeDetailstackLayout and ElroTraVideoDetailstack
            // use the same rule, and statusLabel uses the inverse, so a row shows either the
            // statistics or the privacy text, never both. Change the literal in all four bindings
            // together.
            videoInfoSP.SetBinding(IsVisibleProperty, new Binding("Privacy", converter: (IValueConverter)GetStaticResource("stringIsNotEqualToConverter"), converterParameter: "Private"));
            videoInfoSP.Orientation = StackOrientation.Horizontal;
            videoInfoSP.HorizontalOptions = LayoutOptions.StartAndExpand;

            Image viewsIcon = new Image();
            viewsIcon.Opacity = 0.80;
            viewsIcon.HorizontalOptions = LayoutOptions.Start;
            viewsIcon.Margin = new Thickness(0, 5, 2, 0);
            viewsIcon.WidthRequest = 34;
            viewsIcon.HeightRequest = 34;
            viewsIcon.VerticalOptions = LayoutOptions.Center;
            // FromFile resolves "ColumnChart" as a bundled platform image by name.
            viewsIcon.Source = ImageSource.FromFile("ColumnChart");

            videoInfoSP.Children.Add(viewsIcon);

            StackLayout viewsStackLayout = new StackLayout();

            Label viewsLabel = new Label();
            nameScope.RegisterName("ViewsLabel", viewsLabel);
            viewsLabel.StyleId = "ViewsLabel";
            viewsLabel.SetBinding(BindableObject.BindingContextProperty, new Binding("."));
            // "N0" is the standard .NET numeric format string for group separators with no decimal
            // digits. It is handed to numberToFormattedStringConverter as its parameter.
            viewsLabel.SetBinding(Label.TextProperty, new Binding("Views", converter: (IValueConverter)GetStaticResource("numberToFormattedStringConverter"), converterParameter: "N0"));

            // A dynamic resource is re-read whenever the resource value changes, unlike the
            // converters, which GetStaticResource reads once when the row is built. Theme colour
            // changes therefore reach rows that already exist.
            viewsLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDarkest_ApplicationBackgroundColor");

            viewsLabel.Margin = new Thickness(0, 0, 4, 0); viewsLabel.FontSize = 34;
            viewsLabel.FontAttributes = FontAttributes.Bold;
            viewsLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            viewsLabel.HorizontalOptions = LayoutOptions.End;
            viewsLabel.LineBreakMode = LineBreakMode.CharacterWrap;
            // The behavior's Property names the same item property that the Text binding reads,
            // "Views". The two must be changed together.
            viewsLabel.Behaviors.Add(new LabelHighlightAndStepOnChangeBehavior() { Property = "Views" });

            viewsStackLayout.Children.Add(viewsLabel);

            Label viewChangeIncreaseLabel = new Label();
            // The string format turns a ViewChange of 12 into "+12 views".
            viewChangeIncreaseLabel.SetBinding(Label.TextProperty, new Binding("ViewChange", stringFormat: "+{0} views"));
            viewChangeIncreaseLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            viewChangeIncreaseLabel.TextColor = Color.Green;
            // Visibility comes from numberGreaterThanNumberConverter, comparing ViewChange against
            // the parameter "0".
            viewChangeIncreaseLabel.SetBinding(IsVisibleProperty, new Binding("ViewChange", converter: (IValueConverter)GetStaticResource("numberGreaterThanNumberConverter"), converterParameter: "0"));

            viewsStackLayout.Children.Add(viewChangeIncreaseLabel);
            videoInfoSP.Children.Add(viewsStackLayout);
            ElroTraGesturedetailstack.Children.Add(videoInfoSP);

            StackLayout LikeDetailstackLayout = new StackLayout();
            LikeDetailstackLayout.Orientation = StackOrientation.Horizontal;
            LikeDetailstackLayout.SetBinding(IsVisibleProperty, new Binding("Privacy", converter: (IValueConverter)GetStaticResource("stringIsNotEqualToConverter"), converterParameter: "Private"));

            Image commentInfoIcon = new Image();
            commentInfoIcon.Opacity = 0.60;
            commentInfoIcon.HorizontalOptions = LayoutOptions.Start;
            commentInfoIcon.Margin = new Thickness(2, 0, 2, 2);
            commentInfoIcon.WidthRequest = 16;
            commentInfoIcon.HeightRequest = 16;
            commentInfoIcon.VerticalOptions = LayoutOptions.Center;
            commentInfoIcon.Source = ImageSource.FromFile("Comment");

            LikeDetailstackLayout.Children.Add(commentInfoIcon);

            Label commentCountLabel = new Label();
            // Comments, likes and dislikes all go through numberToFriendlyStringConverter rather
            // than the "N0" formatting used for the large views number.
            commentCountLabel.SetBinding(Label.TextProperty, new Binding("CommentCount", converter: (IValueConverter)GetStaticResource("numberToFriendlyStringConverter")));
            commentCountLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            commentCountLabel.Margin = new Thickness(2, 0, 10, 8);
            commentCountLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            commentCountLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            commentCountLabel.HorizontalOptions = LayoutOptions.Start;
            // As with the views label, Property must match the bound path, here "CommentCount".
            commentCountLabel.Behaviors.Add(new LabelHighlightAndStepOnChangeBehavior() { Property = "CommentCount" });
            LikeDetailstackLayout.Children.Add(commentCountLabel);

            Image likeInfoIcon = new Image();
            likeInfoIcon.Opacity = 0.60;
            likeInfoIcon.HorizontalOptions = LayoutOptions.Start;
            likeInfoIcon.Margin = new Thickness(2, 0, 2, 4);
            likeInfoIcon.WidthRequest = 16;
            likeInfoIcon.HeightRequest = 16;
            likeInfoIcon.VerticalOptions = LayoutOptions.Center;
            likeInfoIcon.Source = ImageSource.FromFile("ThumbsUp");

            LikeDetailstackLayout.Children.Add(likeInfoIcon);

            Label likesLabel = new Label();
            likesLabel.SetBinding(Label.TextProperty, new Binding("Likes", converter: (IValueConverter)GetStaticResource("numberToFriendlyStringConverter")));
            likesLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            likesLabel.Margin = new Thickness(2, 0, 10, 8);
            likesLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            likesLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            likesLabel.HorizontalOptions = LayoutOptions.Start;
            likesLabel.Behaviors.Add(new LabelHighlightAndStepOnChangeBehavior() { Property = "Likes" });

            LikeDetailstackLayout.Children.Add(likesLabel);

            Image dislikeInfoIcon = new Image();
            dislikeInfoIcon.Opacity = 0.60;
            dislikeInfoIcon.HorizontalOptions = LayoutOptions.Start;
            dislikeInfoIcon.Margin = new Thickness(2, 0, 2, 0);
            dislikeInfoIcon.WidthRequest = 16;
            dislikeInfoIcon.HeightRequest = 16;
            dislikeInfoIcon.VerticalOptions = LayoutOptions.Center;
            dislikeInfoIcon.Source = ImageSource.FromFile("ThumbsDown");

            LikeDetailstackLayout.Children.Add(dislikeInfoIcon);

            Label dislikesLabel = new Label();
            dislikesLabel.SetBinding(Label.TextProperty, new Binding("Dislikes", converter: (IValueConverter)GetStaticResource("numberToFriendlyStringConverter")));
            dislikesLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            dislikesLabel.Margin = new Thickness(2, 0, 2, 9);
            dislikesLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            dislikesLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            dislikesLabel.HorizontalOptions = LayoutOptions.Start;
            dislikesLabel.Behaviors.Add(new LabelHighlightAndStepOnChangeBehavior() { Property = "Dislikes" });

            LikeDetailstackLayout.Children.Add(dislikesLabel);

            ElroTraGesturedetailstack.Children.Add(LikeDetailstackLayout);

            StackLayout ElroTraVideoDetailstack = new StackLayout();
            ElroTraVideoDetailstack.SetBinding(IsVisibleProperty, new Binding("Privacy", converter: (IValueConverter)GetStaticResource("stringIsNotEqualToConverter"), converterParameter: "Private"));

            StackLayout engagementRateRow = new StackLayout();
            engagementRateRow.Orientation = StackOrientation.Horizontal;
            engagementRateRow.VerticalOptions = LayoutOptions.StartAndExpand;
            engagementRateRow.Margin = new Thickness(3, 0, 0, 0);

            BoxView EngagementRatePillBoxView = new BoxView();
            // A corner radius of 5 on a 10 by 10 box is half of each side, so the box draws as a
            // circle dot.
            EngagementRatePillBoxView.CornerRadius = new CornerRadius(5);
            // The dot colour comes straight from the item's EngagementRateColor with no converter,
            // so that property must hold a value the BackgroundColor property can take.
            EngagementRatePillBoxView.SetBinding(BoxView.BackgroundColorProperty, new Binding("EngagementRateColor"));
            EngagementRatePillBoxView.HeightRequest = 10;
            EngagementRatePillBoxView.WidthRequest = 10;
            EngagementRatePillBoxView.VerticalOptions = LayoutOptions.Center;

            engagementRateRow.Children.Add(EngagementRatePillBoxView);

            Label engagementRateLabel = new Label();
            engagementRateLabel.SetBinding(Label.TextProperty, new Binding("EngagementRateDescription"));
            engagementRateLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            engagementRateLabel.Margin = new Thickness(3, 0, 3, 0); engagementRateLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            engagementRateLabel.VerticalOptions = LayoutOptions.Start;
            engagementRateRow.Children.Add(engagementRateLabel);

            ElroTraVideoDetailstack.Children.Add(engagementRateRow);

            StackLayout likePercentRow = new StackLayout();
            likePercentRow.Orientation = StackOrientation.Horizontal;
            likePercentRow.VerticalOptions = LayoutOptions.StartAndExpand;
            likePercentRow.Margin = new Thickness(3, 0, 0, 0);

            BoxView LikePillBoxView = new BoxView();
            LikePillBoxView.CornerRadius = new CornerRadius(5);
            // Same circular dot as the engagement row, coloured from LikePercentColor.
            LikePillBoxView.SetBinding(BoxView.BackgroundColorProperty, new Binding("LikePercentColor"));
            LikePillBoxView.HeightRequest = 10;
            LikePillBoxView.WidthRequest = 10; LikePillBoxView.VerticalOptions = LayoutOptions.Center;
            likePercentRow.Children.Add(LikePillBoxView);

            Label likePercentLabel = new Label();
            likePercentLabel.SetBinding(Label.TextProperty, new Binding("LikePercentDescription"));
            likePercentLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            likePercentLabel.Margin = new Thickness(3, 0, 3, 0); likePercentLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            likePercentLabel.VerticalOptions = LayoutOptions.FillAndExpand;

            likePercentRow.Children.Add(likePercentLabel);
            ElroTraVideoDetailstack.Children.Add(likePercentRow);

            ElroTraGesturedetailstack.Children.Add(ElroTraVideoDetailstack);

            Label statusLabel = new Label();
            statusLabel.Margin = new Thickness(5);
            // Shows the raw Privacy string itself. Its visibility uses the opposite converter to
            // the statistics blocks.
            statusLabel.SetBinding(Label.TextProperty, new Binding("Privacy"));
            statusLabel.SetBinding(IsVisibleProperty, new Binding("Privacy", converter: (IValueConverter)GetStaticResource("stringIsEqualToConverter"), converterParameter: "Private"));
            statusLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            statusLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");

            ElroTraGesturedetailstack.Children.Add(statusLabel);

            grid.Children.Add(ElroTraGesturedetailstack);

            StackLayout ElroTraGestureMenuStack = new StackLayout();
            ElroTraGestureMenuStack.SetValue(Grid.ColumnProperty, 2);
            ElroTraGestureMenuStack.SetValue(Grid.RowProperty, 1);
            // The right column binds a different command, ContextMenuCommand, again taken from the
            // list's binding context with the row item as parameter. Tapping the date or the
            // ellipsis image opens the menu instead of selecting the item.
            ElroTraGestureMenuStack.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ContextMenuCommand", source: VideosList));
            ElroTraGestureMenuStack.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

            Label datePublishedLabel = new Label();
            // DatePublished goes through timespanToFriendlyStringConverter before display.
            datePublishedLabel.SetBinding(Label.TextProperty, new Binding("DatePublished", converter: (IValueConverter)GetStaticResource("timespanToFriendlyStringConverter")));
            datePublishedLabel.VerticalTextAlignment = TextAlignment.Start;
            datePublishedLabel.HorizontalTextAlignment = TextAlignment.Center;
            // Uses the lighter text colour resource, while the statistics labels use TextColorDark
            // or TextColorDarkest.
            datePublishedLabel.SetDynamicResource(Label.TextColorProperty, "TextColorLight_ApplicationBackgroundColor");
            datePublishedLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            ElroTraGestureMenuStack.Children.Add(datePublishedLabel);

            Image imagemenu = new Image();
            imagemenu.HeightRequest = 30;
            imagemenu.Source = ImageSource.FromFile("EllipsesVertical");
            imagemenu.VerticalOptions = LayoutOptions.Start;
            imagemenu.HorizontalOptions = LayoutOptions.Center;

            ElroTraGestureMenuStack.Children.Add(imagemenu);
            // The menu stack is added last. It sits in column 2 of row 1, the fixed 50-wide
            // column.
            grid.Children.Add(ElroTraGestureMenuStack); return grid;
        }

        /// <summary>
        /// Checks the page's own Resources first and falls back to Application.Current.Resources,
        /// so a page-level entry overrides an application-wide one with the same key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // The null check lets a page with no local dictionary go straight to the application
            // lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            // The ResourceDictionary indexer throws KeyNotFoundException when the key is absent,
            // so a converter key missing from both dictionaries stops LoadDataTemplate.
            return Application.Current.Resources[key];
        }
    }
}
