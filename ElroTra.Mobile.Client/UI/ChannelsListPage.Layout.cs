/*
 * Builds the page in code: page-level styles, a refreshable bound channel list, and a footer.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ElroTra.Mobile.Client.UI
{
	public partial class ChannelsListPage : BasePage<ChannelsListPageViewModel>
	{
		private ChannelsListPage SelectChannelPage;
		private CollectionView ChannelsList;

		private void InitializeComponent()
		{
			var viewModel = new ChannelsListPageViewModel();

			var channelStatisticContainerStyle = new Style(typeof(StackLayout));
			channelStatisticContainerStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ApplicationBackgroundColor") });
			channelStatisticContainerStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0, 5, 0, 5) });

			var channelStatisticStyle = new Style(typeof(Label));
			channelStatisticStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			channelStatisticStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End });
			channelStatisticStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColorDarkest_ApplicationBackgroundColor") });
			channelStatisticStyle.Setters.Add(new Setter { Property = Label.FontProperty, Value = Font.SystemFontOfSize(18, FontAttributes.Bold) });

			var channelStatisticLabelStyle = new Style(typeof(Label));
			channelStatisticLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			channelStatisticLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
			channelStatisticLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("TextColorDark_ApplicationBackgroundColor") });
			channelStatisticLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14.0 });

			var resources = new ResourceDictionary();
			resources.Add("ChannelStatisticContainerStyle", channelStatisticContainerStyle);
			resources.Add("ChannelStatisticStyle", channelStatisticStyle);
			resources.Add("ChannelStatisticLabelStyle", channelStatisticLabelStyle);

			var nameScope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			((INameScope)nameScope).RegisterName("SelectChannelPage", this);
			if (StyleId == null)
				StyleId = "SelectChannelPage";

			var emptyView = new EmptyView();
			emptyView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Items.Count", converter: (IValueConverter)Application.Current.Resources["numberLessThanNumberConverter"], converterParameter: "1"));

			var channelsList = new CollectionView();
			((INameScope)nameScope).RegisterName("ChannelsList", channelsList);
			if (channelsList.StyleId == null)
				channelsList.StyleId = "ChannelsList";
			channelsList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Items"));
			channelsList.SetBinding(VisualElement.IsEnabledProperty, new Binding("UpdatingInterface", converter: (IValueConverter)Application.Current.Resources["boolToNotBoolConverter"]));
			channelsList.EmptyView = emptyView;
			channelsList.ItemTemplate = new DataTemplate(LoadChannelTemplate);

			var refreshView = new RefreshView();
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusy"));
			refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));
			refreshView.Content = channelsList;

			var layout = new StackLayout();
			layout.Children.Add(refreshView);
			layout.Children.Add(new FooterOneButtonView());

			this.SelectChannelPage = this;
			this.ChannelsList = channelsList;
			Resources = resources;
			Title = "Select a Channel";
			BindingContext = viewModel;
			Content = layout;
		}
	}
}
