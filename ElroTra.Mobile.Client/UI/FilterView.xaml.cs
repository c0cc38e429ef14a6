/*
 * A Xamarin.Forms view built on BaseView that exposes a filter description and three visibility
 * flags as bindable properties, so a page hosting it can bind them in XAML. The constructor loads
 * the compiled XAML and logs any failure instead of rethrowing it.
 */
using System;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterView : BaseView
    {
        /// <summary>
        /// Registered without a binding mode, so it uses the default and values flow from the
        /// binding source into the view.
        /// </summary>
        public static readonly BindableProperty FilterDescriptionProperty =
        BindableProperty.Create(nameof(FilterDescription), typeof(string), typeof(FilterView));
        public string FilterDescription
        {
            get => (string)GetValue(FilterDescriptionProperty);
            set => SetValue(FilterDescriptionProperty, value);
        }

        /// <summary>
        /// TwoWay means a change made on the view is written back to the bound source, not only
        /// received from it.
        /// </summary>
        public static readonly BindableProperty IsFilterVisibleProperty =
                BindableProperty.Create(nameof(IsFilterVisible), typeof(bool), typeof(FilterView), defaultBindingMode: BindingMode.TwoWay);
        public bool IsFilterVisible
        {
            get => (bool)GetValue(IsFilterVisibleProperty);
            set => SetValue(IsFilterVisibleProperty, value);
        }

        public static readonly BindableProperty IsSettingsVisibleProperty =
                BindableProperty.Create(nameof(IsSettingsVisible), typeof(bool), typeof(FilterView), defaultBindingMode: BindingMode.TwoWay);
        public bool IsSettingsVisible
        {
            get => (bool)GetValue(IsSettingsVisibleProperty);
            set => SetValue(IsSettingsVisibleProperty, value);
        }

        public static readonly BindableProperty IsRefreshVisibleProperty =
                BindableProperty.Create(nameof(IsRefreshVisible), typeof(bool), typeof(FilterView), defaultBindingMode: BindingMode.TwoWay);
        public bool IsRefreshVisible
        {
            get => (bool)GetValue(IsRefreshVisibleProperty);
            set => SetValue(IsRefreshVisibleProperty, value);
        }

        public FilterView()
        {
            try
            {
                // If this throws, the view may be left without its XAML-declared content.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Inside a constructor, GetCurrentMethod().Name yields ".ctor" and
                // DeclaringType.FullName yields the full FilterView type name.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
