/*
 * Builds in code the view for one channel row in the channel list: a tappable grid with a header
 * (round thumbnail, title, unlimited-access badge, license text, arrow), a one-unit separator,
 * three statistic columns and a bottom spacer. LoadChannelTemplate puts the grid together and
 * calls CreateStatisticColumn once for each statistic. Styles and converters come from
 * FindStaticResource, which looks in the page's resources before the application's. Channel fields
 * bind to each row's own binding context, while the tap command, license text and badge visibility
 * bind to the page or to App.Instance.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class ChannelsListPage : BasePage<ChannelsListPageViewModel>
    {
        private View LoadChannelTemplate()
        {
            var grid = new Grid { BackgroundColor = Color.FromHex("#F8F9FA") };
            // The command binds through the page (source: this), so every row runs the page view
            // model's ItemSelectedCommand rather than a member of the channel item; the next line
            // passes the row's item itself (path ".") as the parameter.
            grid.SetBinding(Gesture.TapCommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: this));
            grid.SetBinding(Gesture.TapCommandParameterProperty, new Binding("."));

            // Rows are fixed heights: 90 for the header, 1 for the separator, 50 for the
            // statistics and 10 for the bottom spacer; the three default star columns split the
            // width equally, one per statistic.
            grid.RowDefinitions.Add(new RowDefinition { Height = 90 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 1 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 10 });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Spanning all three columns lets the header use the full row width, even though the
            // grid's columns exist for the statistics.
            Grid.SetColumnSpan(header, 3);
            header.BackgroundColor = Color.White;

            var channelCachedImage = new CachedImage
            {
                StyleId = "ChannelCachedImage",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 60,
                HeightRequest = 60,
                Margin = new Thickness(10, 0, 15, 10),
                DownsampleToViewSize = true
            };
            channelCachedImage.SetBinding(CachedImage.SourceProperty, "ThumbnailUrl");
            // The circle crop is applied to the 60x60 thumbnail, and DownsampleToViewSize decodes
            // the downloaded image at that requested size rather than at full resolution.
            channelCachedImage.Transformations.Add(new CircleTransformation());
            header.Children.Add(channelCachedImage);

            var details = new StackLayout { VerticalOptions = LayoutOptions.Center };

            var titleLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#424242"),
                VerticalOptions = LayoutOptions.End
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            details.Children.Add(titleLabel);

            var unlimitedImage = new CachedImage
            {
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 20,
                DownsampleToViewSize = true,
                Source = new ImageResourceExtension { Source = "ElroTra.Mobile.Client.Resources.Images.UnlimitedFull.png" }.ProvideValue(null)
            };
            // Visibility comes from the app-wide user on App.Instance, not from the channel, so
            // the badge shows on every row or on none.
            unlimitedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("ContextUserForBinding.HasUnlimitedAccess", source: App.Instance));
            details.Children.Add(unlimitedImage);

            var licenseLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.FromHex("#444444"),
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(5, 0, 0, 0)
            };
            // Like the badge, this text comes from the page view model's PageUser, so each row
            // shows the same license line.
            licenseLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.PageUser.LicenseSubText", source: this));
            details.Children.Add(licenseLabel);

            header.Children.Add(details);

            header.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 16,
                HeightRequest = 16,
                Margin = new Thickness(10, 10, 10, 10),
                Source = "ArrowRight"
            });
            grid.Children.Add(header);

            var separator = new BoxView();
            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 3);
            // A dynamic resource lets the separator's style follow later changes to the
            // "BoxViewSeparator" entry; the bottom spacer does the same for its color only.
            separator.SetDynamicResource(VisualElement.StyleProperty, "BoxViewSeparator");
            grid.Children.Add(separator);

            // Column indexes 0, 1 and 2 match the three column definitions; each binds a different
            // count property of the channel item.
            grid.Children.Add(CreateStatisticColumn(0, "UploadsCount", "Videos"));
            grid.Children.Add(CreateStatisticColumn(1, "VideoViewsCount", "Views"));
            grid.Children.Add(CreateStatisticColumn(2, "SubscriberCount", "Subscribers"));

            var bottomSeparator = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(bottomSeparator, 3);
            Grid.SetColumnSpan(bottomSeparator, 3);
            bottomSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SeparatorColor_ApplicationBackgroundColor");
            grid.Children.Add(bottomSeparator);

            return grid;
        }

        /// <summary>
        /// Fills grid row 2 at the given column with a stack: a centered pair of labels for the
        /// number, then a fixed caption underneath.
        /// </summary>
        private View CreateStatisticColumn(int column, string path, string caption)
        {
            var container = new StackLayout { Style = (Style)FindStaticResource("ChannelStatisticContainerStyle") };
            Grid.SetRow(container, 2);
            Grid.SetColumn(container, column);

            var values = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(values, column);
            Grid.SetRow(values, 0);

            var numberLabel = new Label { Style = (Style)FindStaticResource("ChannelStatisticStyle") };
            // Both value labels bind the same path, each through its own converter, so one count
            // is shown as two side-by-side pieces of text.
            numberLabel.SetBinding(Label.TextProperty, new Binding(path, converter: (IValueConverter)FindStaticResource("numberToFriendlyStringPart1Converter")));
            values.Children.Add(numberLabel);

            var suffixLabel = new Label { Style = (Style)FindStaticResource("ChannelStatisticStyle") };
            suffixLabel.SetBinding(Label.TextProperty, new Binding(path, converter: (IValueConverter)FindStaticResource("numberToFriendlyStringPart2Converter")));
            values.Children.Add(suffixLabel);

            container.Children.Add(values);

            var captionLabel = new Label
            {
                Text = caption,
                Style = (Style)FindStaticResource("ChannelStatisticLabelStyle")
            };
            Grid.SetColumn(captionLabel, column);
            Grid.SetRow(captionLabel, 1);
            container.Children.Add(captionLabel);

            return container;
        }

        /// <summary>
        /// Returns the page's own resource when the page has a dictionary holding the key;
        /// otherwise it reads the application dictionary, whose indexer throws if the key is absent
        /// there too, and callers cast the result directly, so a wrong type also throws.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
