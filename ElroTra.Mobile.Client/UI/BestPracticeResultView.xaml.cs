/*
 * Code-behind for a XAML-compiled view. It exposes the result, title, description and licence
 * state as bindable properties for its markup to display, and the page binds each one.
 */
using ElroTra.Mobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// One best-practice check: result icon, title and description. When not licensed the result
    /// is hidden and an upgrade prompt runs the page's UpgradeRequiredCommand instead.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BestPracticeResultView : ContentView
    {
        /// <summary>
        /// Defaults to Unknown until a result is bound.
        /// </summary>
        public static readonly BindableProperty ResultProperty = BindableProperty.Create(nameof(Result), typeof(BestPracticeResultsTypes), typeof(BestPracticeResultView), BestPracticeResultsTypes.Unknown);
        /// <summary>
        /// Title and Description have no default, so they read null until they are bound.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(BestPracticeResultView));
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(BestPracticeResultView));
        /// <summary>
        /// Defaults to true, so the licensed layout shows unless false is bound.
        /// </summary>
        public static readonly BindableProperty IsLicensedProperty = BindableProperty.Create(nameof(IsLicensed), typeof(bool), typeof(BestPracticeResultView), true);

        public BestPracticeResultsTypes Result
        {
            get { return (BestPracticeResultsTypes)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public bool IsLicensed
        {
            get { return (bool)GetValue(IsLicensedProperty); }
            set { SetValue(IsLicensedProperty, value); }
        }

        public BestPracticeResultView()
        {
            InitializeComponent();
        }
    }
}
