/*
 * A filter-and-sort panel for a topics list. Tapping a label picks one filter or sort option,
 * shows a check mark beside the chosen one, and writes the choice straight into the context
 * channel settings, saving them at once. The constructor records the stored filter and sort values
 * before the view is built. HasChanged compares that record with the saved settings to tell a
 * caller whether anything changed while the panel was open. Dispose detaches the tap handlers from
 * all five labels before the base disposal.
 */
using System;
using System.Linq;
using System.Reflection;
using ElroTra.Mobile.Client.Code;
using ElroTra.Mobile.Client.Code.Interfaces;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElroTra.Mobile.Client.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicsListFilterView : BaseView, IFilterView
    {
        /// <summary>
        /// Current selections, set through the properties so the check marks stay in step with
        /// them.
        /// </summary>
        private VideoTopicsFilterOptions _filterByOption;
        private VideoTopicsSortOptions _sortByOption;
        /// <summary>
        /// A record of the settings taken at construction and never updated, so HasChanged always
        /// compares against the values the panel opened with.
        /// </summary>
        private readonly VideoTopicsSortOptions sortOptions;
        private readonly VideoTopicsFilterOptions filterOptions;

        public VideoTopicsFilterOptions FilterByOption
        {
            get => _filterByOption;
            set
            {
                // A value other than the three listed hides every filter check mark.
                _filterByOption = value;
                // Set visibility of check marks
                imgAllTopicsCheck.IsVisible = _filterByOption == VideoTopicsFilterOptions.AllTopics;
                imgCompletedTopicsCheck.IsVisible = _filterByOption == VideoTopicsFilterOptions.CompletedTopics;
                imgIncompleteTopicsCheck.IsVisible = _filterByOption == VideoTopicsFilterOptions.IncompleteTopics;
            }
        }

        public VideoTopicsSortOptions SortByOption
        {
            get => _sortByOption;
            set
            {
                // A value other than the two listed hides both sort check marks.
                _sortByOption = value;
                // Set visibility of check marks
                imgAlphabeticalCheck.IsVisible = _sortByOption == VideoTopicsSortOptions.Alphabetical;
                imgDateCreatedCheck.IsVisible = _sortByOption == VideoTopicsSortOptions.DateCreated;
            }
        }

        public TopicsListFilterView()
        {
            // Read before InitializeComponent, so the record exists even if building the XAML
            // fails; the two properties are not assigned here.
            filterOptions = ApplicationSettings.ContextChannelSettings.TopicsListFilterOption;
            sortOptions = ApplicationSettings.ContextChannelSettings.TopicsListSortOption;

            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // A failure to build the view is logged rather than rethrown, so construction
                // still completes.
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType?.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    ex, false, "");
            }
        }

        private void FilterBy_Tapped(object sender, EventArgs e)
        {
            // The sender must be a Label with a tap recognizer; otherwise the cast or First throws
            // here, outside the try block.
            var gesture = (TapGestureRecognizer) ((Label) sender).GestureRecognizers.First(gr => gr is TapGestureRecognizer);
            try
            {
                // Detaching the handler while the choice is applied and saved keeps repeated taps
                // from re-entering; the finally block reattaches it even if saving throws.
                gesture.Tapped -= FilterBy_Tapped;
                // Any label other than the complete and incomplete ones selects AllTopics.
                if (sender == lblFilterByComplete)
                    FilterByOption = VideoTopicsFilterOptions.CompletedTopics;
                else if (sender == lblFilterByIncomplete)
                    FilterByOption = VideoTopicsFilterOptions.IncompleteTopics;
                else
                    FilterByOption = VideoTopicsFilterOptions.AllTopics;

                // Stored and saved immediately; this saved value is what HasChanged compares.
                ApplicationSettings.ContextChannelSettings.TopicsListFilterOption = FilterByOption;
                ApplicationSettings.SaveContextChannelSettings();
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType?.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    ex, true, "");
            }
            finally
            {
                gesture.Tapped += FilterBy_Tapped;
            }
        }

        private void SortBy_Tapped(object sender, EventArgs e)
        {
            var gesture = (TapGestureRecognizer) ((Label) sender).GestureRecognizers.First(gr => gr is TapGestureRecognizer);
            try
            {
                gesture.Tapped -= SortBy_Tapped;
                // Only the date-created label selects DateCreated; every other sender falls back
                // to Alphabetical.
                if (sender == lblSortByDateCreated)
                    SortByOption = VideoTopicsSortOptions.DateCreated;
                else
                    SortByOption = VideoTopicsSortOptions.Alphabetical;

                ApplicationSettings.ContextChannelSettings.TopicsListSortOption = SortByOption;
                ApplicationSettings.SaveContextChannelSettings();
            }
            catch (Exception ex)
            {
                Logger.LogError(MethodBase.GetCurrentMethod().DeclaringType?.FullName,
                    MethodBase.GetCurrentMethod().Name,
                    ex, true, "");
            }
            finally
            {
                gesture.Tapped += SortBy_Tapped;
            }
        }

        /// <summary>
        /// True when either saved setting differs from the construction record; changing an option
        /// and then choosing the original again gives false.
        /// </summary>
        public bool HasChanged =>
            filterOptions != ApplicationSettings.ContextChannelSettings.TopicsListFilterOption ||
            sortOptions != ApplicationSettings.ContextChannelSettings.TopicsListSortOption;

        /// <summary>
        /// Declared with new, so a call made through a base-class reference reaches the base
        /// Dispose instead of this one.
        /// </summary>
        public new void Dispose()
        {
            ((TapGestureRecognizer) lblFilterByAll.GestureRecognizers.First(g => g is TapGestureRecognizer)).Tapped -= FilterBy_Tapped;
            ((TapGestureRecognizer) lblFilterByIncomplete.GestureRecognizers.First(g => g is TapGestureRecognizer)).Tapped -= FilterBy_Tapped;
            ((TapGestureRecognizer) lblFilterByComplete.GestureRecognizers.First(g => g is TapGestureRecognizer)).Tapped -= FilterBy_Tapped;

            ((TapGestureRecognizer) lblSortByAlphabetical.GestureRecognizers.First(g => g is TapGestureRecognizer)).Tapped -= SortBy_Tapped;
            ((TapGestureRecognizer) lblSortByDateCreated.GestureRecognizers.First(g => g is TapGestureRecognizer)).Tapped -= SortBy_Tapped;

            base.Dispose();
        }
    }
}
