/*
 * A reusable Xamarin.Forms view that exposes a score's title, value and description as three
 * string bindable properties, so a parent page can set or bind them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TagExplorerScoreView : ContentView
	{
		/// <summary>
		/// No default value is passed, so each of the three properties reads as null until it is
		/// set.
		/// </summary>
		public static readonly BindableProperty ScoreTitleProperty =
			BindableProperty.Create("ScoreTitle", typeof(string), typeof(TagExplorerScoreView));

		public static readonly BindableProperty ScoreValueProperty =
			BindableProperty.Create("ScoreValue", typeof(string), typeof(TagExplorerScoreView));

		public static readonly BindableProperty ScoreValueDescriptionProperty =
			BindableProperty.Create("ScoreValueDescription", typeof(string), typeof(TagExplorerScoreView));

		public string ScoreTitle
		{
			// Going through GetValue and SetValue keeps bindings and change notification working;
			// a plain backing field would bypass them.
			get => (string)GetValue(ScoreTitleProperty);
			set => SetValue(ScoreTitleProperty, value);
		}

		public string ScoreValue
		{
			get => (string)GetValue(ScoreValueProperty);
			set => SetValue(ScoreValueProperty, value);
		}

		public string ScoreValueDescription
		{
			get => (string)GetValue(ScoreValueDescriptionProperty);
			set => SetValue(ScoreValueDescriptionProperty, value);
		}

		public TagExplorerScoreView()
		{
			// Loads the compiled XAML layout and must run before any named child element is used.
			InitializeComponent();
		}
	}
}
