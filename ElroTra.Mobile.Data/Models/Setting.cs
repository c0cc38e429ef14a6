/*
 * Stores one user's preferences for one channel: which comment, milestone, news and video items to
 * show, how topics are filtered and sorted, and two comment behaviours. Each flag setter raises
 * its own name together with the matching FilterDescription property. Those calculated properties
 * turn the current flags into short "Showing: ..." texts. All flags start false except
 * Comments_LongPressDisabled, which starts true. As in Milestone, Channel is left out of JSON and
 * the record key combines user and channel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Represents a Setting item
    /// </summary>
    public class Setting : BaseModel
    {
        #region Fields

        private Guid _channelId;
        private bool _comments_AutoIncludeChannelInReply;
        /// <summary>
        /// The only field with a non-default start value, so a new Setting has long press disabled.
        /// </summary>
        private bool _comments_LongPressDisabled = true;
        private bool _comments_HideCommentsIRepliedTo;
        private bool _comments_ShowHiddenComments;

        private bool _milestones_ShowSubscribers;
        private bool _milestones_ShowUploads;
        private bool _milestones_ShowViews;

        private bool _news_ShowTheVideoInk;
        private bool _news_ShowTubeFilter;
        private bool _news_ShowElroTraBlog;
        private bool _news_ShowTubularInsights;
        private bool _news_ShowWeAreTheUnicorns;
        private bool _news_ShowYouTubeCreatorsBlog;

        private bool _videos_ShowPrivate;
        private bool _videos_ShowPublic;
        private bool _videos_ShowUnlisted;

        private VideoTopicsFilterOptions _topicsListFilterOption;
        private VideoTopicsSortOptions _topicsListSortOption;

        private Channel _channel;

        #endregion Fields

        #region Properties

        public Guid ChannelId
        {
            get => _channelId;
            set => SetField(ref _channelId, value);
        }

        public bool Comments_AutoIncludeChannelInReply
        {
            get => _comments_AutoIncludeChannelInReply;
            set => SetField(ref _comments_AutoIncludeChannelInReply, value, new List<string>() { nameof(Comments_AutoIncludeChannelInReply), nameof(CommentsFilterDescription) });
        }

        public bool Comments_LongPressDisabled
        {
            get => _comments_LongPressDisabled;
            set => SetField(ref _comments_LongPressDisabled, value, new List<string>() { nameof(Comments_LongPressDisabled), nameof(CommentsFilterDescription) });
        }

        public bool Comments_HideCommentsIRepliedTo
        {
            get => _comments_HideCommentsIRepliedTo;
            set => SetField(ref _comments_HideCommentsIRepliedTo, value, new List<string>() { nameof(Comments_HideCommentsIRepliedTo), nameof(CommentsFilterDescription) });
        }

        public bool Comments_ShowHiddenComments
        {
            get => _comments_ShowHiddenComments;
            set => SetField(ref _comments_ShowHiddenComments, value, new List<string>() { nameof(Comments_ShowHiddenComments), nameof(CommentsFilterDescription) });
        }

        public bool Milestones_ShowSubscribers
        {
            get => _milestones_ShowSubscribers;
            set => SetField(ref _milestones_ShowSubscribers, value, new List<string>() { nameof(Milestones_ShowSubscribers), nameof(MilestonesFilterDescription) });
        }

        public bool Milestones_ShowUploads
        {
            get => _milestones_ShowUploads;
            set => SetField(ref _milestones_ShowUploads, value, new List<string>() { nameof(Milestones_ShowUploads), nameof(MilestonesFilterDescription) });
        }

        public bool Milestones_ShowViews
        {
            get => _milestones_ShowViews;
            set => SetField(ref _milestones_ShowViews, value, new List<string>() { nameof(Milestones_ShowViews), nameof(MilestonesFilterDescription) });
        }

        public bool News_ShowTheVideoInk
        {
            get => _news_ShowTheVideoInk;
            set => SetField(ref _news_ShowTheVideoInk, value, new List<string>() { nameof(News_ShowTheVideoInk), nameof(NewsFilterDescription) });
        }

        public bool News_ShowTubeFilter
        {
            get => _news_ShowTubeFilter;
            set => SetField(ref _news_ShowTubeFilter, value, new List<string>() { nameof(News_ShowTubeFilter), nameof(NewsFilterDescription) });
        }

        public bool News_ShowElroTraBlog
        {
            get => _news_ShowElroTraBlog;
            set => SetField(ref _news_ShowElroTraBlog, value, new List<string>() { nameof(News_ShowElroTraBlog), nameof(NewsFilterDescription) });
        }

        public bool News_ShowTubularInsights
        {
            get => _news_ShowTubularInsights;
            set => SetField(ref _news_ShowTubularInsights, value, new List<string>() { nameof(News_ShowTubularInsights), nameof(NewsFilterDescription) });
        }

        public bool News_ShowWeAreTheUnicorns
        {
            get => _news_ShowWeAreTheUnicorns;
            set => SetField(ref _news_ShowWeAreTheUnicorns, value, new List<string>() { nameof(News_ShowWeAreTheUnicorns), nameof(NewsFilterDescription) });
        }

        public bool News_ShowYouTubeCreatorsBlog
        {
            get => _news_ShowYouTubeCreatorsBlog;
            set => SetField(ref _news_ShowYouTubeCreatorsBlog, value, new List<string>() { nameof(News_ShowYouTubeCreatorsBlog), nameof(NewsFilterDescription) });
        }

        public bool Videos_ShowPrivate
        {
            get => _videos_ShowPrivate;
            set => SetField(ref _videos_ShowPrivate, value, new List<string>() { nameof(Videos_ShowPrivate), nameof(VideosFilterDescription) });
        }

        public bool Videos_ShowPublic
        {
            get => _videos_ShowPublic;
            set => SetField(ref _videos_ShowPublic, value, new List<string>() { nameof(Videos_ShowPublic), nameof(VideosFilterDescription) });
        }

        public bool Videos_ShowUnlisted
        {
            get => _videos_ShowUnlisted;
            set => SetField(ref _videos_ShowUnlisted, value, new List<string>() { nameof(Videos_ShowUnlisted), nameof(VideosFilterDescription) });
        }

        public VideoTopicsFilterOptions TopicsListFilterOption
        {
            get => _topicsListFilterOption;
            set => SetField(ref _topicsListFilterOption, value, new List<string>() { nameof(TopicsListFilterOption), nameof(TopicsFilterDescription) });
        }

        public VideoTopicsSortOptions TopicsListSortOption
        {
            get => _topicsListSortOption;
            set => SetField(ref _topicsListSortOption, value, new List<string>() { nameof(TopicsListSortOption), nameof(TopicsFilterDescription) });
        }

        #endregion Properties

        #region Context

        /// <summary>
        /// Not written to or read from JSON; ChannelId is the part of the link that is serialized.
        /// </summary>
        [JsonIgnore]
        public Channel Channel
        {
            get => _channel;
            set => SetField(ref _channel, value);
        }

        #endregion Context

        #region Constructors

        public Setting()
        { }

        #endregion Constructors

        #region Calculated Properties

        public override string DataStoreId
        {
            // Same key shape as Milestone: type name, user id, channel id and Id.
            get => BuildDataStoreKey(GetType().Name, DataStoreUserId, ChannelId.ToString(), Id.ToString());
        }

        public string MilestonesFilterDescription
        {
            get
            {
                // The all-on and all-off cases are handled first by their own fixed texts, so the
                // trimming below only runs with one or two flags set.
                if (Milestones_ShowSubscribers && Milestones_ShowUploads && Milestones_ShowViews)
                {
                    return "Showing: All Milestones";
                }
                else if (Milestones_ShowSubscribers || Milestones_ShowUploads || Milestones_ShowViews)
                {
                    // Labels are appended in a fixed order, Subs, Views, Uploads, each followed by
                    // " &", and Substring removes the final two characters. With subscribers and
                    // uploads on, "Showing: Subs & Uploads &" becomes "Showing: Subs & Uploads".
                    string description = "Showing:";
                    description += Milestones_ShowSubscribers ? " Subs &" : "";
                    description += Milestones_ShowViews ? " Views &" : "";
                    description += Milestones_ShowUploads ? " Uploads &" : "";
                    return description.Substring(0, description.Length - 2);
                }
                return "Showing: No Milestones Selected";
            }
        }

        public string NewsFilterDescription
        {
            get
            {
                // How many of the possible news sources are selected...
                int selectedSourceCount = 0;
                selectedSourceCount += News_ShowYouTubeCreatorsBlog == true ? 1 : 0;
                selectedSourceCount += News_ShowElroTraBlog == true ? 1 : 0;
                selectedSourceCount += News_ShowTheVideoInk == true ? 1 : 0;
                selectedSourceCount += News_ShowTubeFilter == true ? 1 : 0;
                selectedSourceCount += News_ShowTubularInsights == true ? 1 : 0;
                selectedSourceCount += News_ShowWeAreTheUnicorns == true ? 1 : 0;
                // The denominator counts NewsSourceTypes names, not the six flags above, so adding
                // an enum member raises it even without a matching flag. With three flags on and
                // six enum names, the text reads "Showing: 3 of 6 News Sources".
                return "Showing: " + selectedSourceCount.ToString() + " of " + Enum.GetNames(typeof(NewsSourceTypes)).Length.ToString() + " News Sources";
            }
        }

        public string CommentsFilterDescription
        {
            get
            {
                // Only HideCommentsIRepliedTo and ShowHiddenComments are read, and their four
                // combinations map one to one. Hide off with show on gives All. Both off gives All
                // Except Hidden. Both on gives All Except Replied To. Hide on with show off
                // reaches the final text.
                if (Comments_HideCommentsIRepliedTo == false && Comments_ShowHiddenComments == true)
                {
                    return "Showing: All Comments";
                }
                else if (Comments_ShowHiddenComments == false && Comments_HideCommentsIRepliedTo == false)
                {
                    return "Showing: All Except Hidden";
                }
                else if (Comments_ShowHiddenComments == true && Comments_HideCommentsIRepliedTo == true)
                {
                    return "Showing: All Except Replied To";
                }
                return "Showing: All Except Hidden & Replied To";
            }
        }

        public string VideosFilterDescription
        {
            get
            {
                if (Videos_ShowPublic && Videos_ShowUnlisted && Videos_ShowPrivate)
                {
                    return "Showing: All Recent Videos";
                }
                else if (Videos_ShowPublic || Videos_ShowUnlisted || Videos_ShowPrivate)
                {
                    // Built like the milestone text, in the order Public, Unlisted, Private. With
                    // Public and Private on, "Showing: Recent Public & Private &" is trimmed to
                    // "Showing: Recent Public & Private".
                    string description = "Showing: Recent";
                    description += Videos_ShowPublic ? " Public &" : "";
                    description += Videos_ShowUnlisted ? " Unlisted  &" : "";
                    description += Videos_ShowPrivate ? " Private &" : "";
                    return description.Substring(0, description.Length - 2);
                }
                return "Showing: No Videos Selected";
            }
        }

        public string TopicsFilterDescription
        {
            get
            {
                // Only the filter option is read here, though the sort option's setter also raises
                // this name. Any value other than AllTopics or CompletedTopics reads as Incomplete
                // Topics.
                if (TopicsListFilterOption == VideoTopicsFilterOptions.AllTopics)
                {
                    return "Showing: All Topics";
                }
                else if (TopicsListFilterOption == VideoTopicsFilterOptions.CompletedTopics)
                {
                    return "Showing: Complete Topics";
                }
                return "Showing: Incomplete Topics";
            }
        }
        #endregion Calculated Properties
    }
}
