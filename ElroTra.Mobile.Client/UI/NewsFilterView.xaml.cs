/*
 * Snapshots six news-source visibility flags from the shared context channel settings when the
 * view is constructed, so `HasChanged` can later report whether any of them now differ. The
 * snapshot is taken before `InitializeComponent` runs, so it holds the values as they were at
 * creation. `ToggledCommand` saves the settings whenever it is invoked. Exceptions from
 * construction or saving are logged, not rethrown.
 */
using System;
using System.Windows.Input;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    public partial class NewsFilterView : BaseView, IFilterView
    {
        /// <summary>
        /// One-way bindable command with a null default; the constructor assigns it only after
        /// `InitializeComponent` succeeds.
        /// </summary>
        public static readonly BindableProperty ToggledCommandProperty = BindableProperty.Create("ToggledCommand", typeof(ICommand), typeof(NewsFilterView), null, BindingMode.OneWay);

        public ICommand ToggledCommand
        {
            get { return (ICommand)GetValue(ToggledCommandProperty); }
            set { SetValue(ToggledCommandProperty, value); }
        }

        /// <summary>
        /// Creation-time copies of the settings flags; nothing in this class updates them,
        /// including a save in `Toggled`.
        /// </summary>
        private readonly bool showYouTubeCreatorsBlog;
        private readonly bool showElroTraBlog;
        private readonly bool showTubeFilter;
        private readonly bool showTubularInsights;
        private readonly bool showWeAreTheUnicorns;
        private readonly bool showTheVideoInk;

        public NewsFilterView()
        {
            this.showYouTubeCreatorsBlog = ApplicationSettings.ContextChannelSettings.News_ShowYouTubeCreatorsBlog;
            this.showElroTraBlog = ApplicationSettings.ContextChannelSettings.News_ShowElroTraBlog;
            this.showTubeFilter = ApplicationSettings.ContextChannelSettings.News_ShowTubeFilter;
            this.showTubularInsights = ApplicationSettings.ContextChannelSettings.News_ShowTubularInsights;
            this.showWeAreTheUnicorns = ApplicationSettings.ContextChannelSettings.News_ShowWeAreTheUnicorns;
            this.showTheVideoInk = ApplicationSettings.ContextChannelSettings.News_ShowTheVideoInk;

            try
            {
                this.InitializeComponent();
                // If `InitializeComponent` throws, this line is skipped, the error is logged, and
                // `ToggledCommand` remains null.
                this.ToggledCommand = new Command(Toggled);
            }
            catch (Exception ex)
            {
                Logger.LogError(
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex,
                    false,
                    ""
                );
            }
        }

        private void Toggled()
        {
            try
            {
                // Persists the whole context channel settings object; the snapshot fields stay
                // unchanged, so `HasChanged` still compares against creation-time values after a
                // save.
                ApplicationSettings.SaveContextChannelSettings();
            }
            catch (Exception ex)
            {
                Logger.LogError(
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName,
                    System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ex,
                    true,
                    ""
                );
            }
        }

        public bool HasChanged
        {
            get
            {
                // A flag that was toggled off and back on again compares equal to its snapshot, so
                // toggling one flag twice yields false.
                return (this.showYouTubeCreatorsBlog != ApplicationSettings.ContextChannelSettings.News_ShowYouTubeCreatorsBlog ||
                    this.showTubeFilter != ApplicationSettings.ContextChannelSettings.News_ShowTubeFilter ||
                    this.showElroTraBlog != ApplicationSettings.ContextChannelSettings.News_ShowElroTraBlog ||
                    this.showTubularInsights != ApplicationSettings.ContextChannelSettings.News_ShowTubularInsights ||
                    this.showWeAreTheUnicorns != ApplicationSettings.ContextChannelSettings.News_ShowWeAreTheUnicorns ||
                    this.showTheVideoInk != ApplicationSettings.ContextChannelSettings.News_ShowTheVideoInk);
            }
        }
    }
}
