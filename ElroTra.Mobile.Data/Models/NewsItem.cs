/*
 * Holds one industry news article taken from a server proxy, with publish date, preview, title,
 * link and source. It maps the source enum to display names and to bundled 48-pixel thumbnail
 * resources. The proxy constructor copies the fields and derives Id from the article id string,
 * keeping the raw string in YouTubeId. The data store key has no user or channel part.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Represents a News Item
    /// </summary>
    public class NewsItem : BaseModel, INotifyPropertyChanged
    {
        #region Fields

        private DateTime _datePublished;
        private string _preview;
        private NewsSourceTypes _source;
        private string _title;
        private string _url;
        private string _youTubeId;

        #endregion Fields

        #region Properties

        public DateTime DatePublished
        {
            get => _datePublished;
            set => SetField(ref _datePublished, value);
        }

        public string Preview
        {
            get => _preview;
            set => SetField(ref _preview, value);
        }

        public NewsSourceTypes Source
        {
            get => _source;
            set => SetField(ref _source, value);
        }

        public string Title
        {
            get => _title;
            set => SetField(ref _title, value);
        }

        public string Url
        {
            get => _url;
            set => SetField(ref _url, value);
        }

        public string YouTubeId
        {
            get => _youTubeId;
            set => SetField(ref _youTubeId, value);
        }

        #endregion Properties

        #region Calculated Properties

        public override string DataStoreId
        {
            // Unlike Milestone and Setting, the key is built from type name, application id and Id
            // only, with no user or channel segment.
            get => BuildDataStoreKey(GetType().Name, DataStoreApplicationId, Id.ToString());
        }

        /// <summary>
        /// Differs from SourceName in two ways: an unlisted source gives an empty string here but
        /// "Unknown" there, and WeTheUnicorns is spelled with a capital T here.
        /// </summary>
        public string NewsSourceTitle
        {
            get
            {
                switch (Source)
                {
                    case NewsSourceTypes.TheVideoInk:
                        return "The Video Ink";

                    case NewsSourceTypes.ElroTraBlog:
                        return "ElroTra Blog";

                    case NewsSourceTypes.TubeFilter:
                        return "TubeFilter";

                    case NewsSourceTypes.TubularInsights:
                        return "Tubular Insights";

                    case NewsSourceTypes.WeTheUnicorns:
                        return "We The Unicorns";

                    case NewsSourceTypes.YouTubeCreatorsBlog:
                        return "YouTube Creators Blog";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Any source value outside the six cases falls through to "Unknown", never an empty
        /// string.
        /// </summary>
        public string SourceName
        {
            get
            {
                switch (Source)
                {
                    case NewsSourceTypes.ElroTraBlog:
                        return "ElroTra Blog";

                    case NewsSourceTypes.TheVideoInk:
                        return "The Video Ink";

                    case NewsSourceTypes.TubeFilter:
                        return "TubeFilter";

                    case NewsSourceTypes.TubularInsights:
                        return "Tubular Insights";

                    case NewsSourceTypes.WeTheUnicorns:
                        return "We the Unicorns";

                    case NewsSourceTypes.YouTubeCreatorsBlog:
                        return "YouTube Creators Blog";
                }
                return "Unknown";
            }
        }

        /// <summary>
        /// These are resource URIs naming images under ElroTra.Mobile.Client.Resources, so
        /// renaming those files breaks these strings. An unlisted source gives an empty string.
        /// </summary>
        public string ThumbnailSource48
        {
            get
            {
                switch (Source)
                {
                    case NewsSourceTypes.TheVideoInk:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.News.VideoInk48.png";

                    case NewsSourceTypes.ElroTraBlog:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.News.ElroTra48.png";

                    case NewsSourceTypes.TubeFilter:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.News.TubeFilter48.png";

                    case NewsSourceTypes.TubularInsights:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.News.TubularInsights48.png";

                    case NewsSourceTypes.WeTheUnicorns:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.News.WeTheUnicorns48.png";

                    case NewsSourceTypes.YouTubeCreatorsBlog:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.News.YouTubeCreatorsBlog48.png";
                }
                return string.Empty;
            }
        }

        #endregion Calculated Properties

        #region Constructors

        public NewsItem()
        { }

        public NewsItem(IndustryNewsProxy fromIndustryNewsProxy)
        {
            DatePublished = fromIndustryNewsProxy.DatePublished;
            // Id is derived from IndustryNewsId through ConvertToGuid, while YouTubeId below keeps
            // the unconverted string, so both come from the same source value.
            Id = fromIndustryNewsProxy.IndustryNewsId.ConvertToGuid();
            // Only a preview of exactly 200 characters gets "..." appended; a preview of 199 or
            // 201 characters is kept unchanged. Preview must not be null, since Length is read
            // before the comparison.
            Preview = fromIndustryNewsProxy.Preview.Length == 200 ? fromIndustryNewsProxy.Preview + "..." : fromIndustryNewsProxy.Preview;
            Source = fromIndustryNewsProxy.Source;
            Title = fromIndustryNewsProxy.Title;
            Url = fromIndustryNewsProxy.Url;
            YouTubeId = fromIndustryNewsProxy.IndustryNewsId;
        }

        #endregion Constructors
    }
}
