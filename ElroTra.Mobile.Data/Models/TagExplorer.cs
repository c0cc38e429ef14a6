/*
 * Builds the tag explorer's scores from a server proxy. The constructor copies the scalar scores
 * and turns each proxy tag score into an unselected TagScore. AutoCompleteTags starts empty and is
 * replaced whole later, and both list setters raise a change notice only when a different
 * collection is assigned.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// The tag explorer's scores for a tag, its related tags and its autocomplete tags.
    /// </summary>
    public class TagExplorer : BaseModel
    {
        private ObservableCollection<TagScore> _tagScores;
        /// <summary>
        /// This starts as an empty collection rather than null, so bindings have a list to show
        /// before any autocomplete results are assigned.
        /// </summary>
        private ObservableCollection<TagScore> _autoCompleteTags = new ObservableCollection<TagScore>();

        public int SearchVolume { get; set; }

        public string SearchVolumeDescription { get; set; }

        public int Competition { get; set; }

        public string CompetitionDescription { get; set; }

        public int Score { get; set; }

        public string ScoreDescription { get; set; }

        /// <summary>
        /// The lists are replaced whole (e.g. trimmed for free users), so setting them notifies.
        /// </summary>
        public ObservableCollection<TagScore> TagScores
        {
            get => _tagScores;
            // For a collection, the default equality comparer compares references. Adding items to
            // the current list raises no PropertyChanged here; only assigning another collection
            // does.
            set => SetField(ref _tagScores, value);
        }

        public ObservableCollection<TagScore> AutoCompleteTags
        {
            get => _autoCompleteTags;
            set => SetField(ref _autoCompleteTags, value);
        }

        public TagExplorer(TagExplorerProxy fromProxy)
        {
            SearchVolume = fromProxy.SearchVolume;
            SearchVolumeDescription = fromProxy.SearchVolumeDescription;
            Competition = fromProxy.Competition;
            CompetitionDescription = fromProxy.CompetitionDescription;
            Score = fromProxy.Score;
            ScoreDescription = fromProxy.ScoreDescription;
            TagScores = new ObservableCollection<TagScore>(fromProxy.TagScores.Select(t => new TagScore(t)));
        }
    }
}
