/*
 * Builds the Tag Explorer page in code: a search bar, three score tiles, two tabs that swap result
 * lists on ShowingRelatedTab, and a footer, all bound to the view model.
 */
using System;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class TagExplorerPage : BasePage<TagExplorerPageViewModel>, IDisposable
    {
        private TagExplorerPage TagExplorer;
        private SearchBar TagSearchBar;

        private IValueConverter FindConverter(string key)
        {
            // Page resources take precedence; otherwise the application-level dictionary is used.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (IValueConverter)value;
            return (IValueConverter)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            TagExplorer = this;
            Title = "Tag Explorer";
            BindingContext = new TagExplorerPageViewModel();

            var boolToNotBool = FindConverter("boolToNotBoolConverter");
            var numberGreaterThanNumber = FindConverter("numberGreaterThanNumberConverter");
            var numberLessThanNumber = FindConverter("numberLessThanNumberConverter");
            var mediumLabelSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            var mediumButtonSize = Device.GetNamedSize(NamedSize.Medium, typeof(Button));
            var tabTextColor = Color.FromRgb(120, 120, 120);

            var grid = new Grid();
            grid.SetDynamicResource(BackgroundColorProperty, "ApplicationBackgroundColor");
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = 45 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = 68 });

            // Search bar
            TagSearchBar = new SearchBar
            {
                Placeholder = "Tag",
                TextColor = Color.White,
                CancelButtonColor = Color.White
            };
            Grid.SetColumnSpan(TagSearchBar, 3);
            TagSearchBar.SetBinding(SearchBar.TextProperty, "SearchPhrase", BindingMode.TwoWay);
            TagSearchBar.SetDynamicResource(BackgroundColorProperty, "DarkHeaderBackgroundColor");
            TagSearchBar.SetBinding(SearchBar.SearchCommandProperty, "SearchCommand");
            TagSearchBar.SetDynamicResource(SearchBar.PlaceholderColorProperty, "PlaceholderColor_DarkHeaderBackgroundColor");
            TagSearchBar.Effects.Add(new SearchBarBackgroundColorEffect());
            grid.Children.Add(TagSearchBar);

            // Scores
            var searchVolumeScore = new TagExplorerScoreView();
            Grid.SetRow(searchVolumeScore, 1);
            searchVolumeScore.SetBinding(IsVisibleProperty, "HasPerformedSearch");
            searchVolumeScore.SetValue(TagExplorerScoreView.ScoreTitleProperty, "Search Volume");
            searchVolumeScore.SetBinding(TagExplorerScoreView.ScoreValueProperty, "Item.SearchVolume");
            searchVolumeScore.SetBinding(TagExplorerScoreView.ScoreValueDescriptionProperty, "Item.SearchVolumeDescription");
            grid.Children.Add(searchVolumeScore);

            var competitionScore = new TagExplorerScoreView();
            Grid.SetRow(competitionScore, 1);
            Grid.SetColumn(competitionScore, 1);
            competitionScore.SetBinding(IsVisibleProperty, "HasPerformedSearch");
            competitionScore.SetValue(TagExplorerScoreView.ScoreTitleProperty, "Competition");
            competitionScore.SetBinding(TagExplorerScoreView.ScoreValueProperty, "Item.Competition");
            competitionScore.SetBinding(TagExplorerScoreView.ScoreValueDescriptionProperty, "Item.CompetitionDescription");
            grid.Children.Add(competitionScore);

            var overallScore = new TagExplorerScoreView();
            Grid.SetRow(overallScore, 1);
            Grid.SetColumn(overallScore, 2);
            overallScore.SetBinding(IsVisibleProperty, "HasPerformedSearch");
            overallScore.SetValue(TagExplorerScoreView.ScoreTitleProperty, "Overall");
            overallScore.SetBinding(TagExplorerScoreView.ScoreValueProperty, "Item.Score");
            overallScore.SetBinding(TagExplorerScoreView.ScoreValueDescriptionProperty, "Item.ScoreDescription");
            grid.Children.Add(overallScore);

            // Instructions shown before a search
            var instructionsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(instructionsLabel, 1);
            Grid.SetRowSpan(instructionsLabel, 4);
            Grid.SetColumnSpan(instructionsLabel, 3);
            instructionsLabel.SetBinding(Label.TextProperty, "Instructions");
            instructionsLabel.SetBinding(IsVisibleProperty, new Binding("HasPerformedSearch", converter: boolToNotBool));
            grid.Children.Add(instructionsLabel);

            // Tabs
            var tabsGrid = new Grid { BackgroundColor = Color.White };
            Grid.SetRow(tabsGrid, 2);
            Grid.SetColumnSpan(tabsGrid, 3);
            tabsGrid.SetBinding(IsVisibleProperty, "HasPerformedSearch");
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var relatedTab = new StackLayout();
            relatedTab.SetBinding(Gesture.TapCommandProperty, "TabTappedCommand");
            relatedTab.SetValue(Gesture.TapCommandParameterProperty, "Related");
            var relatedTabLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                TextColor = tabTextColor,
                Text = "RELATED",
                FontSize = mediumLabelSize,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            relatedTab.Children.Add(relatedTabLabel);
            var relatedTabSelected = new BoxView
            {
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            relatedTabSelected.SetBinding(IsVisibleProperty, "ShowingRelatedTab");
            relatedTabSelected.SetDynamicResource(BackgroundColorProperty, "ApplicationPrimaryColor");
            relatedTab.Children.Add(relatedTabSelected);
            var relatedTabUnselected = new BoxView
            {
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            relatedTabUnselected.SetBinding(IsVisibleProperty, new Binding("ShowingRelatedTab", converter: boolToNotBool));
            relatedTab.Children.Add(relatedTabUnselected);
            tabsGrid.Children.Add(relatedTab);

            var autoCompleteTab = new StackLayout();
            Grid.SetColumn(autoCompleteTab, 1);
            autoCompleteTab.SetBinding(Gesture.TapCommandProperty, "TabTappedCommand");
            autoCompleteTab.SetValue(Gesture.TapCommandParameterProperty, "AutoComplete");
            var autoCompleteTabLabel = new Label
            {
                Margin = new Thickness(10, 0, 0, 0),
                TextColor = tabTextColor,
                Text = "AUTO-COMPLETE",
                FontSize = mediumLabelSize,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            autoCompleteTab.Children.Add(autoCompleteTabLabel);
            var autoCompleteTabSelected = new BoxView
            {
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            autoCompleteTabSelected.SetBinding(IsVisibleProperty, new Binding("ShowingRelatedTab", converter: boolToNotBool));
            autoCompleteTabSelected.SetDynamicResource(BackgroundColorProperty, "ApplicationPrimaryColor");
            autoCompleteTab.Children.Add(autoCompleteTabSelected);
            var autoCompleteTabUnselected = new BoxView
            {
                HeightRequest = 3,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            autoCompleteTabUnselected.SetBinding(IsVisibleProperty, "ShowingRelatedTab");
            autoCompleteTab.Children.Add(autoCompleteTabUnselected);
            tabsGrid.Children.Add(autoCompleteTab);
            grid.Children.Add(tabsGrid);

            // Results
            var resultsStack = new StackLayout { BackgroundColor = Color.White };
            Grid.SetRow(resultsStack, 3);
            Grid.SetColumnSpan(resultsStack, 3);
            resultsStack.SetBinding(IsVisibleProperty, "HasPerformedSearch");

            var relatedStack = new StackLayout();
            relatedStack.SetBinding(IsVisibleProperty, "ShowingRelatedTab");
            var relatedListStack = new StackLayout();
            relatedListStack.SetBinding(IsVisibleProperty, new Binding("Item.TagScores.Count", converter: numberGreaterThanNumber, converterParameter: "0"));
            var relatedList = new CollectionView();
            relatedList.SetBinding(ItemsView.ItemsSourceProperty, "Item.TagScores");
            relatedList.SetDynamicResource(StyleProperty, "ListPageCollectionView");
            var relatedTemplate = new DataTemplate();
            var relatedTemplateLoader = new RelatedTagsTemplate
            {
                parentValues = new object[] { relatedTemplate, relatedList, relatedListStack, relatedStack, resultsStack, grid, this },
                root = this
            };
            ((IDataTemplate)relatedTemplate).LoadTemplate = relatedTemplateLoader.LoadDataTemplate;
            relatedList.ItemTemplate = relatedTemplate;
            relatedListStack.Children.Add(relatedList);
            var relatedUpgradeButton = new Button
            {
                Text = "View All Results...",
                FontSize = mediumButtonSize,
                HorizontalOptions = LayoutOptions.Fill
            };
            relatedUpgradeButton.SetBinding(IsVisibleProperty, new Binding("ContextUserForBinding.HasUnlimitedAccess", converter: boolToNotBool, source: App.Instance));
            relatedUpgradeButton.SetBinding(Button.CommandProperty, "UpgradeCommand");
            relatedListStack.Children.Add(relatedUpgradeButton);
            relatedStack.Children.Add(relatedListStack);
            var noRelatedLabel = new Label
            {
                Text = "No Related Results",
                FontSize = mediumLabelSize,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noRelatedLabel.SetBinding(IsVisibleProperty, new Binding("Item.TagScores.Count", converter: numberLessThanNumber, converterParameter: "1"));
            noRelatedLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            relatedStack.Children.Add(noRelatedLabel);
            resultsStack.Children.Add(relatedStack);

            var autoCompleteStack = new StackLayout();
            autoCompleteStack.SetBinding(IsVisibleProperty, new Binding("ShowingRelatedTab", converter: boolToNotBool));
            var autoCompleteListStack = new StackLayout();
            autoCompleteListStack.SetBinding(IsVisibleProperty, new Binding("Item.AutoCompleteTags.Count", converter: numberGreaterThanNumber, converterParameter: "0"));
            var autoCompleteList = new CollectionView();
            autoCompleteList.SetBinding(ItemsView.ItemsSourceProperty, "Item.AutoCompleteTags");
            autoCompleteList.SetDynamicResource(StyleProperty, "ListPageCollectionView");
            var autoCompleteTemplate = new DataTemplate();
            var autoCompleteTemplateLoader = new RelatedTagsTemplate
            {
                parentValues = new object[] { autoCompleteTemplate, autoCompleteList, autoCompleteListStack, autoCompleteStack, resultsStack, grid, this },
                root = this
            };
            ((IDataTemplate)autoCompleteTemplate).LoadTemplate = autoCompleteTemplateLoader.LoadDataTemplate;
            autoCompleteList.ItemTemplate = autoCompleteTemplate;
            autoCompleteListStack.Children.Add(autoCompleteList);
            var autoCompleteUpgradeButton = new Button
            {
                Text = "View All Results...",
                FontSize = mediumButtonSize,
                HorizontalOptions = LayoutOptions.Fill
            };
            autoCompleteUpgradeButton.SetBinding(IsVisibleProperty, new Binding("ContextUserForBinding.HasUnlimitedAccess", converter: boolToNotBool, source: App.Instance));
            autoCompleteUpgradeButton.SetBinding(Button.CommandProperty, "UpgradeCommand");
            autoCompleteListStack.Children.Add(autoCompleteUpgradeButton);
            autoCompleteStack.Children.Add(autoCompleteListStack);
            var noAutoCompleteLabel = new Label
            {
                Text = "No Auto-Complete Results",
                FontSize = mediumLabelSize,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noAutoCompleteLabel.SetBinding(IsVisibleProperty, new Binding("Item.AutoCompleteTags.Count", converter: numberLessThanNumber, converterParameter: "1"));
            noAutoCompleteLabel.SetDynamicResource(Label.TextColorProperty, "TextColorDark_ApplicationBackgroundColor");
            autoCompleteStack.Children.Add(noAutoCompleteLabel);
            resultsStack.Children.Add(autoCompleteStack);
            grid.Children.Add(resultsStack);

            // Footer
            var footer = new FooterOneButtonView();
            Grid.SetRow(footer, 4);
            Grid.SetColumnSpan(footer, 3);
            footer.SetBinding(IsVisibleProperty, "HasPerformedSearch");
            footer.SetBinding(IsEnabledProperty, new Binding("SelectedItemsCount", converter: numberGreaterThanNumber, converterParameter: "0"));
            grid.Children.Add(footer);

            Content = grid;
        }
    }
}
