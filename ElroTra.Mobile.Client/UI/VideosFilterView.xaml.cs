/*
 * Snapshots the three video visibility flags (private, public, unlisted) from the context channel
 * settings when the view is created, and later reports through HasChanged whether any current flag
 * differs from that snapshot. ToggledCommand, set in the constructor, saves the context channel
 * settings each time it runs. The snapshot is taken before InitializeComponent, so it holds the
 * values from before the view's components were set up.
 */
using System;
using System.Reflection;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;

namespace ElroTra.Mobile.Client.UI {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideosFilterView : ContentView, IFilterView {

        /// <summary>
        /// Read once in the constructor and never updated, so HasChanged always compares against
        /// the state at creation.
        /// </summary>
        private readonly           bool               showPrivate;
        private readonly           bool               showPublic;
        private readonly           bool               showUnlisted;

        public static readonly     BindableProperty   ToggledCommandProperty = BindableProperty.Create(nameof(ToggledCommand), typeof(ICommand), typeof(VideosFilterView));

        public           ICommand      ToggledCommand {
            get => (ICommand)GetValue(ToggledCommandProperty);
            set => SetValue(ToggledCommandProperty, value);
        }

        public VideosFilterView() {
            showPrivate         = ElroTra.Mobile.Data.Configuration.ApplicationSettings.ContextChannelSettings.Videos_ShowPrivate;
            showPublic          = ElroTra.Mobile.Data.Configuration.ApplicationSettings.ContextChannelSettings.Videos_ShowPublic;
            showUnlisted        = ElroTra.Mobile.Data.Configuration.ApplicationSettings.ContextChannelSettings.Videos_ShowUnlisted;
            try {
                InitializeComponent();
                // Assigned after InitializeComponent, so if that call throws, the command stays
                // unset and the error is only logged.
                ToggledCommand  = new Command(Toggled);
            } catch (Exception e) {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e);
            }
        }           // Constructor

        /// <summary>
        /// Saves the whole context channel settings object, not one flag; a failed save is logged
        /// and not rethrown.
        /// </summary>
        private void Toggled() {
            try {
                ElroTra.Mobile.Data.Configuration.ApplicationSettings.SaveContextChannelSettings();
            } catch (Exception e) {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, e, true);
            }
        }           // Toggled()

        public bool HasChanged {
            get {
                // Any single differing flag makes this true, but a flag switched off and back on
                // compares equal again, because only current values are checked.
                return showPrivate  != ElroTra.Mobile.Data.Configuration.ApplicationSettings.ContextChannelSettings.Videos_ShowPrivate    ||
                       showPublic   != ElroTra.Mobile.Data.Configuration.ApplicationSettings.ContextChannelSettings.Videos_ShowPublic     ||
                       showUnlisted != ElroTra.Mobile.Data.Configuration.ApplicationSettings.ContextChannelSettings.Videos_ShowUnlisted;
            }
        }           // HasChanged{}

    }           // VideosFilterView class

}           // ElroTra.Mobile.Client.UI namespace
