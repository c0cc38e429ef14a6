/*
 * Shows two comment-filter switches, hiding comments the user replied to and showing hidden
 * comments, and stores them in the channel settings. The view binds to itself, so its markup reads
 * and writes the bindable properties below. Each measure pass reloads both values from
 * ApplicationSettings.ContextChannelSettings, and SaveChanges writes them back and saves.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using ElroTra.Mobile.Data.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentsFilterView : ContentView, ICommentsPopUpContentView, IFilterView
    {
        /// <summary>
        /// Set by SaveChanges and cleared by OnMeasure, so HasChanged tells a caller whether the
        /// settings were saved since the view was last measured.
        /// </summary>
        private bool _savedChanges = false;

        public ICommand ToggledCommand
        {
            get { return (ICommand)GetValue(ToggledCommandProperty); }
            set { SetValue(ToggledCommandProperty, value); }
        }
        public static readonly BindableProperty ToggledCommandProperty =
            BindableProperty.Create(propertyName: "ToggledCommand", returnType: typeof(ICommand), declaringType: typeof(CommentsFilterView), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public bool HideCommentsIRepliedTo
        {
            get { return (bool)GetValue(HideCommentsIRepliedToProperty); }
            set { SetValue(HideCommentsIRepliedToProperty, value); }
        }
        public static readonly BindableProperty HideCommentsIRepliedToProperty =
            BindableProperty.Create(propertyName: "HideCommentsIRepliedTo", returnType: typeof(bool), declaringType: typeof(CommentsFilterView), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public bool ShowHiddenComments
        {
            get { return (bool)GetValue(ShowHiddenCommentsProperty); }
            set { SetValue(ShowHiddenCommentsProperty, value); }
        }
        public static readonly BindableProperty ShowHiddenCommentsProperty =
            BindableProperty.Create(propertyName: "ShowHiddenComments", returnType: typeof(bool), declaringType: typeof(CommentsFilterView), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        public bool HasChanged { get { return _savedChanges; } }

        public CommentsFilterView()
        {
            // Bindings in the markup resolve against this view's own bindable properties.
            BindingContext = this;

            // Errors while loading the markup or creating the command are logged with this
            // constructor's type and method name and not rethrown.
            try
            {
                InitializeComponent();

                ToggledCommand = new Command(Toggled);
            }
            catch (Exception e)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, false);
            }
        }

        private void Toggled()
        {
        }

        public void SaveChanges()
        {
            // The flag is set only after the save call returns, so HasChanged turns true only once
            // both values are written and saved.
            ApplicationSettings.ContextChannelSettings.Comments_HideCommentsIRepliedTo = HideCommentsIRepliedTo;
            ApplicationSettings.ContextChannelSettings.Comments_ShowHiddenComments = ShowHiddenComments;
            ApplicationSettings.SaveContextChannelSettings();
            _savedChanges = true;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Reloading on every measure pass discards unsaved toggles and resets HasChanged, so
            // the view always shows the stored values after layout.
            HideCommentsIRepliedTo = ApplicationSettings.ContextChannelSettings.Comments_HideCommentsIRepliedTo;
            ShowHiddenComments = ApplicationSettings.ContextChannelSettings.Comments_ShowHiddenComments;
            _savedChanges = false;

            return base.OnMeasure(widthConstraint, heightConstraint);
        }
    }
}
