/*
 * Data contract for a tag-explorer lookup. It combines int scores for competition, search volume
 * and overall score with long totals for results, views, comments, likes and dislikes. It also
 * holds the matching search results, related tag scores and free-text descriptions and rating.
 * Both lists start empty, so callers can add to them without a null check.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class TagExplorerProxy
    {
        public TagExplorerProxy() { Results = new List<SearchResultProxy>(); TagScores = new List<TagScoreProxy>(); }

        [DataMember]
        public string Tag { get; set; }

        [DataMember]
        public int Competition { get; set; }

        [DataMember]
        public int SearchVolume { get; set; }

        [DataMember]
        public int Score { get; set; }

        /// <summary>
        /// The totals are long while the scores are int, so a count that goes past int.MaxValue
        /// still fits.
        /// </summary>
        [DataMember]
        public long TotalExactResultCount { get; set; }

        [DataMember]
        public long TotalResultCount { get; set; }

        [DataMember]
        public long TotalViewCount { get; set; }

        [DataMember]
        public long TotalCommentCount { get; set; }

        [DataMember]
        public long TotalLikesCount { get; set; }

        [DataMember]
        public long TotalDislikesCount { get; set; }

        [DataMember]
        public List<SearchResultProxy> Results { get; set; }

        [DataMember]
        public List<TagScoreProxy> TagScores { get; set; }

        [DataMember]
        public string ScoreDescription { get; set; }

        [DataMember]
        public string SearchVolumeDescription { get; set; }

        [DataMember]
        public string CompetitionDescription { get; set; }

        [DataMember]
        public string ScoreRating { get; set; }
    }    
}
