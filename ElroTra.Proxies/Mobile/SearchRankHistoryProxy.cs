/*
 * Data contract for one search-rank sample of a video under a search term. It has two computed
 * display properties: a formatted date and a whole-day age measured from the current UTC time.
 */
using System;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class SearchRankHistoryProxy
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public DateTime SearchDate { get; set; }

        [DataMember]
        public string VideoId { get; set; }

        [DataMember]
        public string SearchTerm { get; set; }

        [DataMember]
        public Int16 Rank { get; set; }

        [DataMember]
        public Int16 RankDisplay { get; set; }

        [DataMember]
        public string SearchDateDisplay { get { return SearchDate.ToString("MMM dd, yyyy"); } }


        /// <summary>
        /// Convert.ToInt32 rounds to the nearest day, with halves going to the even number, so 3.6
        /// days gives 4 and 2.5 gives 2. SearchDate is subtracted from UtcNow whatever its Kind,
        /// and a future date gives a negative number.
        /// </summary>
        [DataMember]
        public int SearchTimeSpanDisplay
        {
            get
            {
                return Convert.ToInt32(DateTime.UtcNow.Subtract(SearchDate).TotalDays);
            }
        }

    }
}
