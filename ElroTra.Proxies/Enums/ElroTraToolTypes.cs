/*
 * Lists the tools the product offers as enum members, each with fixed numeric values from 0 to 63
 * and three attributes: a display label, a category string, and an icon class name in the fa-
 * form. Code elsewhere can read these attributes by reflection to build menus or groupings, so a
 * tool's label, group and icon live only here. Members carry no logic. Their explicit numbers,
 * lowercase member names and attribute strings are the whole contract.
 */
namespace ElroTra.Proxies.Enums
{
    /// <summary>
    /// Every member has an explicit value, and together they run without gaps from 0 to 63, so
    /// reordering lines never renumbers a tool. A new tool should take the next free number, 64,
    /// and no existing number should be reused. There is no Flags attribute, so a value names one
    /// tool, not a set. Member names are all lowercase, so ToString gives strings such as
    /// "quicklinksmenu". Enum.Parse without ignoreCase matches only that exact spelling.
    /// </summary>
    public enum ElroTraToolTypes
    {
        /// <summary>
        /// Zero is default(ElroTraToolTypes), so an unassigned field or a missing stored value
        /// reads as quicklinksmenu, not as "no tool".
        /// </summary>
        [Enums.EnumDescription("Quick Links Menu"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-link")]
        quicklinksmenu = 0,
        [Enums.EnumDescription("Quick-Edit Toolbar"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-pencil")]
        quickedittoolbar = 1,
        [Enums.EnumDescription("Advanced Video Embedding"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-code")]
        advancedvideoembedding = 2,
        [Enums.EnumDescription("Video Topic Planner"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-edit")]
        videotopicplanner = 3,
        [Enums.EnumDescription("Thumbnail Generator"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-photo")]
        thumbnailgenerator = 4,
        [Enums.EnumDescription("Default Upload Profiles"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-upload")]
        defaultuploadprofiles = 5,
        [Enums.EnumDescription("Comment Filters"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-filter")]
        commentfilters = 6,
        [Enums.EnumDescription("Canned Responses"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-file-text-o")]
        cannedresponses = 7,
        [Enums.EnumDescription("Card Templates"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-th-large")]
        cardtemplates = 8,
        /// <summary>
        /// Icons are shared rather than unique: fa-th-large also marks cardtemplates and
        /// endscreentemplates, and fa-copy, fa-refresh, fa-photo and fa-magic each recur. An icon
        /// therefore cannot identify a tool.
        /// </summary>
        [Enums.EnumDescription("Annotation Templates"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-th-large")]
        annotationtemplates = 9,
        [Enums.EnumDescription("Animated Gif Generator"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-photo")]
        animatedgifgenerator = 10,
        [Enums.EnumDescription("Publish to Facebook"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-facebook")]
        publishtofacebook = 11,
        [Enums.EnumDescription("Schedule Go-Live"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-power-off")]
        schedulegolive = 12,
        /// <summary>
        /// This member sits in "promotion" while its numeric neighbours 12 and 14 are
        /// "productivity". Categories do not follow value ranges, so grouping must read the
        /// category attribute of each member.
        /// </summary>
        [Enums.EnumDescription("Subscriber Outreach"), Enums.ElroTraToolCategory("promotion"), Enums.ElroTraToolIcon("fa-users")]
        subscriberoutreach = 13,
        [Enums.EnumDescription("Sunset Videos"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-sun-o")]
        sunsetvideos = 14,
        /// <summary>
        /// The category strings used are "productivity", "promotion", "bulk", "optimization" and
        /// "research". They are plain strings, so a misspelling would quietly form a separate
        /// group.
        /// </summary>
        [Enums.EnumDescription("Bulk Update Cards"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-refresh")]
        bulkupdatecards = 15,
        [Enums.EnumDescription("Bulk Update Annotations"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-refresh")]
        bulkupdateannotations = 16,
        [Enums.EnumDescription("Bulk Thumbnail Overlays"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-photo")]
        bulkthumbnailoverlays = 17,
        [Enums.EnumDescription("Bulk Find, Replace & Append"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-refresh")]
        bulkfindreplaceappend = 18,
        [Enums.EnumDescription("Bulk Delete Cards"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-remove")]
        bulkdeletecards = 19,
        [Enums.EnumDescription("Bulk Delete Annotations"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-remove")]
        bulkdeleteannotations = 20,
        [Enums.EnumDescription("Bulk Copy Cards"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-copy")]
        bulkcopycards = 21,
        [Enums.EnumDescription("Bulk Copy Annotations"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-copy")]
        bulkcopyannotations = 22,
        [Enums.EnumDescription("Bulk Publish to Facebook"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-facebook")]
        bulkpublishtofacebook = 23,
        [Enums.EnumDescription("View and Copy Video Tags"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-copy")]
        viewandcopyvideotags = 24,
        [Enums.EnumDescription("Captions Service"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-comments-o")]
        captionsservice = 25,
        [Enums.EnumDescription("Tag Explorer"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-tags")]
        tagexplorer = 26,
        [Enums.EnumDescription("Suggested Tags"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-magic")]
        suggestedtags = 27,
        [Enums.EnumDescription("Tag Sorter"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-reorder")]
        tagsorter = 28,
        /// <summary>
        /// The member name is singular while the label reads "Search Rankings". Code that matches
        /// on the name must use searchranking, not a form built from the label.
        /// </summary>
        [Enums.EnumDescription("Search Rankings"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-line-chart")]
        searchranking = 29,
        [Enums.EnumDescription("Video A/B Tests"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-adjust")]
        videoabtests = 30,
        /// <summary>
        /// Member name and label differ here: the value is autotranslator but it is shown as "Tag
        /// Translator".
        /// </summary>
        [Enums.EnumDescription("Tag Translator"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-language")]
        autotranslator = 31,
        [Enums.EnumDescription("Keyword Rank Tracking"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-list-ol")]
        keywordranktracking = 32,
        [Enums.EnumDescription("Share Tracker"), Enums.ElroTraToolCategory("promotion"), Enums.ElroTraToolIcon("fa-twitter")]
        sharetracker = 33,
        [Enums.EnumDescription("Pick a Winner"), Enums.ElroTraToolCategory("promotion"), Enums.ElroTraToolIcon("fa-trophy")]
        pickawinner = 34,
        [Enums.EnumDescription("Featured Video Promotion"), Enums.ElroTraToolCategory("promotion"), Enums.ElroTraToolIcon("fa-star")]
        featuredvideopromotions = 35,
        [Enums.EnumDescription("Description Promotion"), Enums.ElroTraToolCategory("promotion"), Enums.ElroTraToolIcon("fa-file-text-o")]
        descriptionpromotion = 36,
        [Enums.EnumDescription("Community Connect"), Enums.ElroTraToolCategory("promotion"), Enums.ElroTraToolIcon("fa-users")]
        communityconnect = 37,
        [Enums.EnumDescription("Watch Page Stats"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-line-chart")]
        watchpagestats = 38,
        [Enums.EnumDescription("Social Monitor"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-twitter")]
        socialmonitor = 39,
        [Enums.EnumDescription("Language Analysis"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-language")]
        languageanalysis = 40,
        [Enums.EnumDescription("Channelytics"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-area-chart")]
        channelytics = 41,
        [Enums.EnumDescription("Subscriber Export"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-external-link-square")]
        subscriberexport = 42,
        [Enums.EnumDescription("Best Time to Publish"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-clock-o")]
        besttimetopublish = 43,
        [Enums.EnumDescription("Health Report"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-heartbeat")]
        healthreport = 44,
        [Enums.EnumDescription("Channel Backup"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-download")]
        channelbackup = 45,
        [Enums.EnumDescription("Brand Alerts"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-bell")]
        brandalerts = 46,
        [Enums.EnumDescription("Competitor Scorecard"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-pie-chart")]
        competitorscorecard = 47,
        [Enums.EnumDescription("Channel Access"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-lock")]
        channelaccess = 48,
        /// <summary>
        /// From here on, values are appended without regard to category. For example, this "bulk"
        /// tool at 49 follows the "research" run of 38 to 48, and later values mix all five
        /// categories.
        /// </summary>
        [Enums.EnumDescription("Bulk Copy End Screen"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-copy")]
        bulkcopyendscreen = 49,
        [Enums.EnumDescription("Upload Checklist"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-check-square-o")]
        uploadchecklist = 50,
        [Enums.EnumDescription("Best Practice Audit"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-lightbulb-o")]
        bestpractice = 51,
        /// <summary>
        /// The name opportunities differs from its label "Opportunity Finder", and it is grouped
        /// under "bulk" with the fa-copy icon.
        /// </summary>
        [Enums.EnumDescription("Opportunity Finder"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-copy")]
        opportunities = 52,
        [Enums.EnumDescription("Playlist Actions"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-bolt")]
        playlistactions = 53,
        [Enums.EnumDescription("Channel Valuation"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-dollar")]
        channelvaluation = 54,
        [Enums.EnumDescription("Export Comments"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-excel-o")]
        exportcomments = 55,
        [Enums.EnumDescription("Bulk Update End Screens"), Enums.ElroTraToolCategory("bulk"), Enums.ElroTraToolIcon("fa-refresh")]
        bulkupdateendscreens = 56,
        [Enums.EnumDescription("Keyword Ranking Report"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-bar-chart-o")]
        keywordrankingreport = 57,
        /// <summary>
        /// The value is navwindowcomments while the label is "Notification Commenting", so name and
        /// label cannot be derived from each other.
        /// </summary>
        [Enums.EnumDescription("Notification Commenting"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-comments-o")]
        navwindowcomments = 58,
        [Enums.EnumDescription("End Screen Templates"), Enums.ElroTraToolCategory("productivity"), Enums.ElroTraToolIcon("fa-th-large")]
        endscreentemplates = 59,
        [Enums.EnumDescription("Tag Lists"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-list-alt")]
        taglists = 60,
        [Enums.EnumDescription("Insta Suggest"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-magic")]
        instasuggest = 61,
        /// <summary>
        /// The name pluginsuggestedtags is labelled "Inline Suggested Tags". It shares fa-magic
        /// with suggestedtags and instasuggest.
        /// </summary>
        [Enums.EnumDescription("Inline Suggested Tags"), Enums.ElroTraToolCategory("optimization"), Enums.ElroTraToolIcon("fa-magic")]
        pluginsuggestedtags = 62,
        /// <summary>
        /// This is the highest value, 63, so the enum holds 64 members, and the next new tool would
        /// be 64.
        /// </summary>
        [Enums.EnumDescription("Competitor Upload Alert"), Enums.ElroTraToolCategory("research"), Enums.ElroTraToolIcon("fa-bell")]
        competitoruploadalerts = 63
    }
}
