/*
 * Builds the milestones page in code: a filter header, a refreshable item list and three
 * upcoming-milestone columns.
 */
using System;
using ElroTra.Mobile.Data.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElroTra.Mobile.Client.UI
{
	public partial class MilestonesListPage : BasePage<MilestonesListPageViewModel>, IDisposable
	{
		private BasePage<MilestonesListPageViewModel> MilestonesList;

		private void InitializeComponent()
		{
			IValueConverter GetConverter(string key) => (IValueConverter)Application.Current.Resources[key];
			double GetFontSize(NamedSize size) => Device.GetNamedSize(size, typeof(Label));

			INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("MilestonesList", this);
			if (StyleId == null)
			{
				StyleId = "MilestonesList";
			}
			MilestonesList = this;

			Title = "Milestones";
			BackgroundColor = Color.White;
			Icon = "Trophy";
			BindingContext = new MilestonesListPageViewModel();

			var liveSubscribersView = new LiveSubscribersView();
			liveSubscribersView.SetBinding(VisualElement.IsVisibleProperty, new Binding("PageOrientation", converter: GetConverter("stringIsEqualToConverter"), converterParameter: "Vertical", source: App.Instance));

			var filterView = new FilterView();
			filterView.SetBinding(FilterView.FilterDescriptionProperty, new Binding("MilestonesFilterDescription", source: ApplicationSettings.ContextChannelSettings));
			filterView.SetValue(FilterView.IsFilterVisibleProperty, true);
			filterView.SetValue(FilterView.IsRefreshVisibleProperty, false);

			var separator = new BoxView();
			separator.SetDynamicResource(VisualElement.StyleProperty, "BoxViewSeparator");

			var headerLayout = new StackLayout();
			Grid.SetRow(headerLayout, 0);
			headerLayout.Children.Add(filterView);
			headerLayout.Children.Add(separator);

			var emptyView = new EmptyView();
			emptyView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items.Count", converter: GetConverter("numberLessThanNumberConverter"), converterParameter: "1"));

			var collectionView = new CollectionView
			{
				Margin = new Thickness(0, 10, 0, 0),
				EmptyView = emptyView
			};
			collectionView.SetBinding(VisualElement.IsEnabledProperty, new Binding("UpdatingInterface", converter: GetConverter("boolToNotBoolConverter")));
			collectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items"));
			collectionView.SetDynamicResource(VisualElement.StyleProperty, "ListPageCollectionView");

			var refreshView = new RefreshView();
			refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusy"));

			var contentLayout = new StackLayout();
			Grid.SetRow(contentLayout, 1);

			var milestonesGrid = new Grid();
			var pageGrid = new Grid();
			var rootLayout = new StackLayout();

			var itemTemplate = new DataTemplate();
			var templateLoader = new ItemTemplateLoader
			{
				parentValues = new object[] { itemTemplate, collectionView, refreshView, contentLayout, pageGrid, rootLayout, this },
				root = this
			};
			((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
			collectionView.ItemTemplate = itemTemplate;
			refreshView.Content = collectionView;
			contentLayout.Children.Add(refreshView);

			var upcomingLabel = new Label
			{
				Margin = new Thickness(5),
				FontSize = GetFontSize(NamedSize.Small),
				HorizontalOptions = LayoutOptions.Start,
				Text = "Upcoming Milestones",
				TextColor = Color.White
			};

			var upcomingHeader = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Vertical
			};
			upcomingHeader.SetDynamicResource(VisualElement.BackgroundColorProperty, "DarkHeaderBackgroundColor");
			Grid.SetRow(upcomingHeader, 0);
			Grid.SetColumnSpan(upcomingHeader, 3);
			upcomingHeader.Children.Add(upcomingLabel);

			var milestoneTitleColor = new Color(0.2823529541492462, 0.6941176652908325, 0.29411765933036804, 1.0);

			StackLayout CreateMilestoneColumn(int column, string title, string milestonePath)
			{
				var titleLabel = new Label
				{
					FontSize = GetFontSize(NamedSize.Small),
					HorizontalOptions = LayoutOptions.Center,
					Text = title,
					TextColor = milestoneTitleColor
				};

				var valueLabel = new Label
				{
					FontSize = GetFontSize(NamedSize.Small),
					HorizontalOptions = LayoutOptions.Center
				};
				valueLabel.SetBinding(Label.TextProperty, new Binding(milestonePath + ".MilestoneValue", converter: GetConverter("numberToFormattedStringConverter"), converterParameter: "N0"));

				var toGoLabel = new Label
				{
					FontAttributes = FontAttributes.Italic,
					FontSize = GetFontSize(NamedSize.Micro),
					HorizontalOptions = LayoutOptions.Center
				};
				toGoLabel.SetBinding(Label.TextProperty, new Binding(milestonePath + ".ToGoValue", converter: GetConverter("numberToFormattedStringConverter"), converterParameter: "N0", stringFormat: "~{0} to go"));

				var columnLayout = new StackLayout { Orientation = StackOrientation.Vertical };
				Grid.SetRow(columnLayout, 1);
				Grid.SetColumn(columnLayout, column);
				columnLayout.Children.Add(titleLabel);
				columnLayout.Children.Add(valueLabel);
				columnLayout.Children.Add(toGoLabel);
				return columnLayout;
			}

			Grid.SetRow(milestonesGrid, 2);
			milestonesGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			milestonesGrid.RowDefinitions.Add(new RowDefinition());
			milestonesGrid.ColumnDefinitions.Add(new ColumnDefinition());
			milestonesGrid.ColumnDefinitions.Add(new ColumnDefinition());
			milestonesGrid.ColumnDefinitions.Add(new ColumnDefinition());
			milestonesGrid.Children.Add(upcomingHeader);
			milestonesGrid.Children.Add(CreateMilestoneColumn(0, "Subscribers", "UpcomingSubscribersMilestone"));
			milestonesGrid.Children.Add(CreateMilestoneColumn(1, "Views", "UpcomingViewsMilestone"));
			milestonesGrid.Children.Add(CreateMilestoneColumn(2, "Uploads", "UpcomingUploadsMilestone"));

			pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			pageGrid.RowDefinitions.Add(new RowDefinition());
			pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(110) });
			pageGrid.Children.Add(headerLayout);
			pageGrid.Children.Add(contentLayout);
			pageGrid.Children.Add(milestonesGrid);

			rootLayout.Children.Add(liveSubscribersView);
			rootLayout.Children.Add(pageGrid);
			Content = rootLayout;
		}
	}
}
