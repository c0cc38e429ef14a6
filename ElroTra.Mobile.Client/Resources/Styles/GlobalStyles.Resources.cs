/*
 * Fills one resource dictionary with converters, colours, keyed and implicit styles and
 * per-platform sizes; styles read colours through DynamicResource, so replacing a colour key
 * restyles controls.
 */
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.UI;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Resources.Styles
{
    public partial class GlobalStyles : ResourceDictionary
    {
        public GlobalStyles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each key must be unique, since adding a duplicate key throws.
        /// </summary>
        private void InitializeComponent()
        {
            Add("addNumberConverter", new AddNumberConverter());
            Add("bestPracticeResultToImageSourceConverter", new BestPracticeResultToImageSourceConverter());
            Add("boolToNotBoolConverter", new BoolToNotBoolConverter());
            Add("dateTimeToStringDateHourMinConverter", new DateTimeToStringDateHourMinConverter());
            Add("debuggerConverter", new DebuggerConverter());
            Add("ffImageSourceConverter", new FFImageSourceConverter());
            Add("htmlToTextConverter", new HtmlToTextConverter());
            Add("imageOrBlankConverter", new ImageOrBlankConverter());
            Add("isNotNullConverter", new IsNotNullConverter());
            Add("isNullConverter", new IsNullConverter());
            Add("isSelectedCheckboxImageSourceConverter", new IsSelectedCheckboxImageSourceConverter());
            Add("messageTypeToImageSourceConverter", new MessageTypeToImageSourceConverter());
            Add("numberGreaterThanNumberConverter", new NumberGreaterThanNumberConverter());
            Add("numberLessThanNumberConverter", new NumberLessThanNumberConverter());
            Add("numberToFormattedStringConverter", new NumberToFormattedStringConverter());
            Add("numberToFriendlyStringConverter", new NumberToFriendlyStringConverter());
            Add("numberToFriendlyStringPart1Converter", new NumberToFriendlyStringPart1Converter());
            Add("numberToFriendlyStringPart2Converter", new NumberToFriendlyStringPart2Converter());
            Add("padSpacesConverter", new PadSpacesConverter());
            Add("scoreToBarWidthConverter", new ScoreToBarWidthConverter());
            Add("selectedItemEventArgsToSelectedItemConverter", new SelectedItemEventArgsToSelectedItemConverter());
            Add("stringIsEqualToConverter", new StringIsEqualToConverter());
            Add("stringIsNotEqualToConverter", new StringIsNotEqualToConverter());
            Add("subtypeListToTagListConverter", new SubtypeListToTagListConverter());
            Add("timespanToFriendlyStringConverter", new TimespanToFriendlyStringConverter());
            Add("webViewStringSourceConverter", new WebViewStringSourceConverter());
            Add("inverseBoolConverter", new BoolToNotBoolConverter());

            Add("ApplicationBackgroundColor", Color.FromHex("#EDF1F3"));
            Add("ActionButtonBackgroundColor_ApplicationBackgroundColor", Color.FromHex("#5398E5"));
            Add("ActionButtonDisabledBackgroundColor_ApplicationBackgroundColor", Color.FromHex("#A8E1FF"));
            Add("ContextMenuDeleteButtonColor_ApplicationBackgroundColor", Color.FromHex("#FF0000"));
            Add("ContextMenuStandardButtonColor_ApplicationBackgroundColor", Color.FromHex("#AAAAAA"));
            Add("ContextMenuActionButtonColor_ApplicationBackgroundColor", Color.FromHex("#33B0FF"));
            Add("ControlBackgroundColorLight_ApplicationBackgroundColor", Color.FromHex("#F1F1F1"));
            Add("HeaderBackgroundColor_ApplicationBackgroundColor", Color.FromHex("#EEEEEE"));
            Add("LinkButtonColor_ApplicationBackgroundColor", Color.FromHex("#5398E5"));
            Add("PlaceholderColor_ApplicationBackgroundColor", Color.FromHex("#999999"));
            Add("SeparatorColor_ApplicationBackgroundColor", Color.FromHex("#D9D9D9"));
            Add("TextColor_ApplicationBackgroundColor", Color.FromHex("#666666"));
            Add("TextColorDark_ApplicationBackgroundColor", Color.FromHex("#555555"));
            Add("TextColorDarkest_ApplicationBackgroundColor", Color.FromHex("#333333"));
            Add("TextColorLight_ApplicationBackgroundColor", Color.FromHex("#999999"));
            Add("TextColorLightest_ApplicationBackgroundColor", Color.FromHex("#FFFFFF"));
            Add("TextErrorColor_ApplicationBackgroundColor", Color.FromHex("#FF0000"));
            Add("BackgroundColorLevel0", Color.FromHex("#121212"));
            Add("BackgroundColorLevel3", Color.FromHex("#565657"));
            Add("DarkHeaderBackgroundColor", Color.FromHex("#37464F"));
            Add("ActionButtonBackgroundColor_DarkHeaderBackgroundColor", Color.FromHex("#48B14B"));
            Add("PlaceholderColor_DarkHeaderBackgroundColor", Color.FromHex("#BBBBBB"));
            Add("LightHeaderBackgroundColor", Color.FromHex("#EEEEEE"));
            Add("ApplicationPrimaryColor", Color.FromHex("#C32729"));

            Add("ActionButton_ApplicationBackgroundColorStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = new VisualStateGroupList
                        {
                            new VisualStateGroup
                            {
                                Name = "CommonStates",
                                States =
                                {
                                    new VisualState
                                    {
                                        Name = "Normal",
                                        Setters =
                                        {
                                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ActionButtonBackgroundColor_ApplicationBackgroundColor") },
                                            new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("TextColorLightest_ApplicationBackgroundColor") }
                                        }
                                    },
                                    new VisualState
                                    {
                                        Name = "Disabled",
                                        Setters =
                                        {
                                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ActionButtonDisabledBackgroundColor_ApplicationBackgroundColor") },
                                            new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("TextColorLightest_ApplicationBackgroundColor") }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            Add("Entry_ApplicationBackgroundColorStyle", new Style(typeof(Editor))
            {
                Setters =
                {
                    new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("PlaceholderColor_ApplicationBackgroundColor") },
                    new Setter { Property = Editor.TextColorProperty, Value = new DynamicResource("TextColor_ApplicationBackgroundColor") }
                }
            });

            Add("LinkButton_ApplicationBackgroundColorStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ApplicationBackgroundColor") },
                    new Setter { Property = Button.TextColorProperty, Value = new DynamicResource("LinkButtonColor_ApplicationBackgroundColor") }
                }
            });

            Add("ListPageCollectionView", new Style(typeof(CollectionView))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) }
                }
            });

            Add("ContextMenuItem", new Style(typeof(StackLayout))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10) }
                }
            });

            Add("ContextMenuLabel", new Style(typeof(Label))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 10, 0) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#333") }
                }
            });

            Add("ContextMenuIcon", new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10, 0, 20, 0) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d }
                }
            });

            Add("ListPageItemContentStackLayout", new Style(typeof(StackLayout))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10) },
                    new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal }
                }
            });

            Add("ListPageItemLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 22d },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColorDarkest_ApplicationBackgroundColor") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand }
                }
            });

            Add("ListPageItemLabelNoContainer", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(10) },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColorDarkest_ApplicationBackgroundColor") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand }
                }
            });

            Add("FooterButtonButtonStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = new VisualStateGroupList
                        {
                            new VisualStateGroup
                            {
                                Name = "CommonStates",
                                States =
                                {
                                    new VisualState
                                    {
                                        Name = "Normal",
                                        Setters =
                                        {
                                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ActionButtonBackgroundColor_ApplicationBackgroundColor") }
                                        }
                                    },
                                    new VisualState
                                    {
                                        Name = "Disabled",
                                        Setters =
                                        {
                                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ActionButtonDisabledBackgroundColor_ApplicationBackgroundColor") }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });

            Add("SettingImage", new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 25d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 5, 0) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 25d }
                }
            });

            Add("SettingLabel", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label)) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColorDark_ApplicationBackgroundColor") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            });

            Add("SettingSwitch", new Style(typeof(Switch))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
                }
            });

            Add("BoxViewSeparator", new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("SeparatorColor_ApplicationBackgroundColor") }
                }
            });

            Add(new Style(typeof(FooterOneButtonView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill }
                }
            });

            Add(new Style(typeof(EmptyPanelView))
            {
                Setters =
                {
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add(new Style(typeof(ActivityIndicator))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = ActivityIndicator.ColorProperty, Value = new DynamicResource("ApplicationPrimaryColor") }
                }
            });

            Add(new Style(typeof(CollectionView))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add(new Style(typeof(Entry))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Entry.TextColorProperty, Value = Color.Black }
                }
            });

            Add(new Style(typeof(Editor))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = Editor.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Editor)) },
                    new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("PlaceholderColor_ApplicationBackgroundColor") },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White },
                    new Setter { Property = Editor.TextColorProperty, Value = Color.Black }
                }
            });

            Add(new Style(typeof(Frame))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0) }
                }
            });

            Add(new Style(typeof(Grid))
            {
                Setters =
                {
                    new Setter { Property = Grid.ColumnSpacingProperty, Value = 0d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = Grid.RowSpacingProperty, Value = 0d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#333") }
                }
            });

            Add(new Style(typeof(ListView))
            {
                Setters =
                {
                    new Setter { Property = ListView.HasUnevenRowsProperty, Value = true },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add(new Style(typeof(Page))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ApplicationBackgroundColor") },
                    new Setter { Property = Page.PaddingProperty, Value = new Thickness(0, 0, 0, 0) }
                }
            });

            Add(new Style(typeof(ScrollView))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add(new Style(typeof(StackLayout))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = StackLayout.SpacingProperty, Value = 0d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add(new Style(typeof(View))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill }
                }
            });

            Add(new Style(typeof(WebView))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add("IconWidth", new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { "Android" }, Value = 21d },
                    new On { Platform = new[] { "iOS" }, Value = 25d }
                }
            });

            Add("IconHeight", new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { "Android" }, Value = 21d },
                    new On { Platform = new[] { "iOS" }, Value = 25d }
                }
            });

            Add("ReplySendIconWidth", new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { "Android" }, Value = 45d },
                    new On { Platform = new[] { "iOS" }, Value = 29d }
                }
            });

            Add("ReplySendIconHeight", new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { "Android" }, Value = 45d },
                    new On { Platform = new[] { "iOS" }, Value = 36d }
                }
            });
        }
    }
}
