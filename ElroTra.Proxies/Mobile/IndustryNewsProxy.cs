/*
 * Data contract for one news item. It adds three read-only display properties that are computed on
 * every read from DatePublished and Source, so they stay in step with those values. Source names
 * come from a fixed switch, and any source not listed maps to "Unknown".
 */
using System;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class IndustryNewsProxy
    {
        [DataMember]
        public string IndustryNewsId { get; set; }

        [DataMember]
        public NewsSourceTypes Source { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public DateTime DatePublished { get; set; }

        [DataMember]
        public string Preview { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string ShortenedUrl { get; set; }

        /// <summary>
        /// Uses the current culture's month abbreviation and drops the year, so 5 March reads "Mar
        /// 05" in English whatever the year.
        /// </summary>
        [DataMember]
        public string DateFriendly
        {
            get
            {
                return DatePublished.ToString("MMM dd");
            }
        }

        /// <summary>
        /// Any Source value without a case here, including values cast from unmapped integers,
        /// returns "Unknown".
        /// </summary>
        [DataMember]
        public string SourceName
        {
            get
            {
                switch (Source)
                {
                    case NewsSourceTypes.ElroTraBlog: return "ElroTra Blog";
                    case NewsSourceTypes.TheVideoInk: return "The Video Ink";
                    case NewsSourceTypes.TubeFilter: return "TubeFilter";
                    case NewsSourceTypes.TubularInsights: return "Tubular Insights";
                    case NewsSourceTypes.WeTheUnicorns: return "We the Unicorns";
                    case NewsSourceTypes.YouTubeCreatorsBlog: return "YouTube Creators Blog";
                    default: return "Unknown";
                }
            }
        }

        /// <summary>
        /// Strips spaces from SourceName, so "We the Unicorns" becomes "WetheUnicorns" and
        /// "Unknown" is unchanged.
        /// </summary>
        [DataMember]
        public string SourceNameNoSpace { get { return SourceName.Replace(" ", ""); } }
    }
}
