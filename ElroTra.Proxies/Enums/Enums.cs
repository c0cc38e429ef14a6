/*
 * Declares integer-backed enumerations for channel authorization and exports, launch-pad checks,
 * licensing, logging, mobile telemetry, scheduled metadata updates, search, social and
 * sponsored-upgrade features. Every member has an explicit value, so the number, not its place in
 * the declaration, identifies a member; inserting or reordering members shifts nothing. Several
 * enums attach EnumName and EnumDescription attributes to members to carry display text beside the
 * value. No enum has the Flags attribute, so each value is one choice, not a set of bits.
 */
namespace ElroTra.Proxies.Enums
{
    /// <summary>
    /// Waiting is 0, so a field of this type that was never assigned reads as Waiting rather than
    /// as some out-of-range number.
    /// </summary>
    public enum ChannelAuthorizationStatuses
    {
        Waiting = 0,
        EmailSent = 1,
        Accepted = 2,
        Rejected = 3,
        Deleted = 4,
    }

    /// <summary>
    /// Values rise 0 to 3 in declared order, so numeric comparisons follow the listed sequence from
    /// Waiting to Failure.
    /// </summary>
    public enum ChannelDataExportStatusTypes
    {
        Waiting = 0,
        InProcess = 1,
        Complete = 2,
        Failure = 3,
    }

    /// <summary>
    /// The order here is Uploads, Subscribers, Views, while FeedItemTypes numbers its milestones
    /// Views, Subscribers, Uploads; mapping between the two needs an explicit table, since adding
    /// 10 to Views (2) gives 12, which is MilestoneUploads.
    /// </summary>
    public enum ChannelMilestoneTypes
    {
        Uploads = 0,
        Subscribers = 1,
        Views = 2,
    }

    /// <summary>
    /// Unknown is 0 and so is what an unset field holds.
    /// </summary>
    public enum ContactTypes
    {
        Unknown = 0,
        SendMessage = 1,
        SendCommentMessage = 2,
        TwitterTweetAt = 3,
        TwitterFollow = 4,
        GooglePlusCircle = 5,
        Subscribe = 6
    }

    /// <summary>
    /// None is 0 and the NoPurchase members all lie between 3 and 45, while the remaining four
    /// members sit at 666 to 999; a test such as value &gt; None &amp;&amp; value &lt;
    /// NetworkChannel therefore matches exactly the NoPurchase members, for example
    /// NoPurchase45Days at 45.
    /// </summary>
    public enum ConversionTrackingTriggers
    {
        None = 0,
        NoPurchase3Days = 3,
        NoPurchase6Days = 6,
        NoPurchase10Days = 10,
        NoPurchase20Days = 21,
        NoPurchase30Days = 30,
        NoPurchase45Days = 45,
        NetworkChannel = 666,
        BlacklistedEmail = 777,
        TrackingComplete = 888,
        ChannelNoLongerExists = 999
    }

    /// <summary>
    /// Calc is 0, so it is the value an unassigned field holds.
    /// </summary>
    public enum CsvExportTypes
    {
        Calc = 0,
        Excel2007OrGreater = 1,
        Excel2003OrLess = 2,
        Numbers = 3,
        Text = 4,
    }

    /// <summary>
    /// Unknown at 0 keeps an unset environment apart from Local, Staging and Production.
    /// </summary>
    public enum Environments
    {
        Unknown = 0,
        Local = 1,
        Staging = 2,
        Production = 3
    }

    /// <summary>
    /// Member names contain underscores as they stand; Unknown at 0 is the unset value.
    /// </summary>
    public enum Features
    {
        Unknown = 0,
        EmailTemplates_Unlimited = 1,
        Subscribers_FullExport = 2,
    }

    /// <summary>
    /// Values are grouped by tens: 1 and 2 for video events, 10 to 12 for milestones, 20 and 21 for
    /// news, 30 and 31 for mentions, 40 for comments. No member has 0, so a default-initialised
    /// value is unnamed and its ToString returns "0".
    /// </summary>
    public enum FeedItemTypes
    {
        VideoUploaded = 1,
        VideoPublished = 2,
        MilestoneViews = 10,
        MilestoneSubscribers = 11,
        MilestoneUploads = 12,
        IndustryNews = 20,
        ElroTraNews = 21,
        TwitterVideoMention = 30,
        TwitterBrandMention = 31,
        VideoComment = 40
    }

    /// <summary>
    /// No member has 0, so an unassigned field holds a value that none of Percent, Number or Dollar
    /// names.
    /// </summary>
    public enum FormulaNumberTypes
    {
        Percent = 1,
        Number = 2,
        Dollar = 3
    }

    public enum HighlightTypes
    {
        /// <summary>
        /// All is 0; since the enum has no Flags attribute, All is its own value, not Patreon |
        /// Subscriber (which would be 3 and has no name).
        /// </summary>
        All = 0,
        Patreon = 1,
        Subscriber = 2
    }

    /// <summary>
    /// None at 0 is the unset value, ahead of the three report intervals.
    /// </summary>
    public enum KeywordRankingReportFrequency
    {
        None = 0,
        Weekly = 1,
        BiWeekly = 2,
        Monthly = 3
    }

    /// <summary>
    /// All is 0 and stands for itself; Extension | Website would be 3, which no member names.
    /// </summary>
    public enum LaunchPadBestPracticeItemRunLocationTypes
    {
        All = 0,
        Extension = 1,
        Website = 2
    }

    /// <summary>
    /// Values 0 to 3 match LaunchPadChecklistItemStatuses and 0 to 5 match
    /// LaunchPadOpportunityItemStatuses, but 6 differs: here it is PrivateVideoCannotAnalyze, there
    /// NA, so casting between these enums is only name-preserving up to 5.
    /// </summary>
    public enum LaunchPadBestPracticeItemStatuses
    {
        Unknown = 0,
        ToDo = 1,
        UserIgnored = 2,
        UserCompleted = 3,
        NoProblem = 4,
        FailedToAnalyze = 5,
        PrivateVideoCannotAnalyze = 6
    }


    /// <summary>
    /// Declaration order is not numeric order: Reminder (100) and TextSearch (101) are declared
    /// before RespondToComment (11). Enum.GetValues returns members sorted by value, so it yields 0
    /// through 15 and then 100 and 101, not the order written here.
    /// </summary>
    public enum LaunchPadBestPracticeItemTypes
    {
        Unknown = 0,

        /// <summary>
        /// Each analysed check pairs a short "Area: issue" display name with a one-sentence
        /// description; the numbered checks run 1 to 10 in this first block.
        /// </summary>
        [EnumName("Title: Length Issue")]
        [EnumDescription("Check that your video title is not too long or short.")]
        TitleLength = 1,

        [EnumName("Title: Doesn't Contains Tag(s)")]
        [EnumDescription("Check that your video title contains some of your tags.")]
        TitleTags = 2,

        [EnumName("Description: Broken Links Found")]
        [EnumDescription("Check that your description does not contain any broken links.")]
        DescriptionBadLinks = 3,

        [EnumName("Captions: Missing")]
        [EnumDescription("Check that your video has captions.")]
        CaptionsMissing = 4,

        [EnumName("Thumbnail: Resolution Issue")]
        [EnumDescription("Check that your video thumbnail has a high enough resolution.")]
        ThumbnailResolution = 5,

        [EnumName("Playlists: Not Included")]
        [EnumDescription("Check that your video is contained in playlists.")]
        VideoInPlaylist = 6,

        [EnumName("Tags: Too Short")]
        [EnumDescription("Check that your video includes enough tags.")]
        TagsLength = 7,

        [EnumName("Cards: Missing")]
        [EnumDescription("Check that your video has cards.")]
        HasCards = 8,

        [EnumName("End Screen: Missing")]
        [EnumDescription("Check that your video has endscreens.")]
        EndScreens = 9,

        [EnumName("Monetization: Turn on")]
        [EnumDescription("Check that your video has Monetize with ads turned on.")]
        MonetizationTurnedOn = 10,


        /// <summary>
        /// Reminder shares both its value 100 and its description text with
        /// LaunchPadChecklistItemTypes.ManualTask.
        /// </summary>
        [EnumName("Reminder")]
        [EnumDescription("Reminder to perform a manual task in the launch process.")]
        Reminder = 100,

        [EnumName("Text Search")]
        [EnumDescription("Check that your video title, description, or tags contain the specified text.")]
        TextSearch = 101,


        /// <summary>
        /// RespondToComment continues the sequence at 11 after MonetizationTurnedOn at 10, and the
        /// members after it run up to 15.
        /// </summary>
        [EnumName("Comments: Respond to a comment")]
        [EnumDescription("Respond to at least one comment.")]
        RespondToComment = 11,


        [EnumName("Comments: Heart a comment")]
        [EnumDescription("Heart a comment.")]
        HeartAComment = 12,

        [EnumName("Facebook: Share and get a like")]
        [EnumDescription("Share on Facebook and get one like.")]
        FacebookLike = 13,

        [EnumName("Twitter: Share on Twitter")]
        [EnumDescription("Share on Twitter.")]
        ShareOnTwitter = 14,

        [EnumName("Comment: Pin a comment")]
        [EnumDescription("Pin a comment.")]
        PinAComment = 15

    }
    /// <summary>
    /// Waiting is 0, so a new list reads as Waiting until moved on; the same three numbers are used
    /// by LaunchPadOpportunityListStates.
    /// </summary>
    public enum LaunchPadBestPracticeListStates
    {
        Waiting = 0,
        Processing = 1,
        Error = 2
    }

    /// <summary>
    /// The three members name the three families of launch-pad items, each of which has its own
    /// status and type enums in this namespace.
    /// </summary>
    public enum LaunchPadCheckTypes
    {
        Checklist = 0,
        BestPractices = 1,
        Opportunities = 2
    }


    /// <summary>
    /// Unknown at 0 is the unset value; ElroTra is 1 and the members 2 to 8 name further checklist
    /// sources.
    /// </summary>
    public enum LaunchPadChecklistImportTypes
    {
        Unknown = 0,
        ElroTra = 1,
        DerralEves = 2,
        RobertoBlake = 3,
        OwenHemsath = 4,
        BrianGJohnson = 5,
        AmySchmittauer = 6,
        MattBallek = 7,
        AlejandroTerbeck = 8
    }


    /// <summary>
    /// Only the four states 0 to 3 exist here; a 4 or higher cast from another launch-pad status
    /// enum has no name in this one.
    /// </summary>
    public enum LaunchPadChecklistItemStatuses
    {
        Unknown = 0,
        ToDo = 1,
        UserIgnored = 2,
        UserCompleted = 3
    }


    /// <summary>
    /// ManualTask is the only named kind and carries value 100.
    /// </summary>
    public enum LaunchPadChecklistItemTypes
    {
        Unknown = 0,

        [EnumName("Manual Task")]
        [EnumDescription("Reminder to perform a manual task in the launch process.")]
        ManualTask = 100
    }


    /// <summary>
    /// Unlike the list-state enums, Waiting here is 7 rather than 0, so an unset item reads as
    /// Unknown, not Waiting.
    /// </summary>
    public enum LaunchPadOpportunityItemStatuses
    {
        Unknown = 0,
        ToDo = 1,
        UserIgnored = 2,
        UserCompleted = 3,
        NoProblem = 4,
        FailedToAnalyze = 5,
        NA = 6,
        Waiting = 7
    }




    /// <summary>
    /// Display names prefix each opportunity with its area, such as Community, SEO or Audience
    /// Retention; values run 1 to 7.
    /// </summary>
    public enum LaunchPadOpportunityItemTypes
    {
        Unknown = 0,

        [EnumName("Community: Social Mentions")]
        [EnumDescription("Find and respond to video mentions across social websites.")]
        SocialMentions = 1,

        [EnumName("SEO: Suggested Tags")]
        [EnumDescription("Add tags to rank higher in search terms driving traffic to your video.")]
        SuggestedTags = 2,

        [EnumName("Community: Comments Awaiting Response")]
        [EnumDescription("Build a fan loyalty by responding to fan comments.")]
        CommentsNotRespondedTo = 3,

        [EnumName("YouTube: Blocked in Some Countries")]
        [EnumDescription("Learn about copyright violations and impact on monetization.")]
        Copyright = 4,

        [EnumName("Audience Retention: Add Cards Before Drop-Off")]
        [EnumDescription("Add Cards before an audience drop-off to redirect them to your other videos.")]
        AudienceDropOff = 5,

        [EnumName("Audience Retention: High Watch Percentage")]
        [EnumDescription("The content of this video is a good match for your channel's audience based on audience retention.")]
        AudienceHighWatchPercentage = 6,

        [EnumName("Audience Retention: Low Watch Percentage")]
        [EnumDescription("The content of this video is not a good match for your channel's audience based on audience retention.")]
        AudienceLowWatchPercentage = 7
    }
    public enum LaunchPadOpportunityListStates
    {
        /// <summary>
        /// Same numbering as LaunchPadBestPracticeListStates: Waiting 0, Processing 1, Error 2.
        /// </summary>
        Waiting = 0,
        Processing = 1,
        Error = 2
    }

    /// <summary>
    /// None is -1, so a default-initialised value is Starter (0), not None. Higher tiers use spaced
    /// values: a test such as value &gt;= Pro matches Pro, Star, Legend, Enterprise, Insider,
    /// FreeTrial and FreeLifetime. The descriptions differ from some member names, for example
    /// FreeTrial is shown as "Free Unlimited Trial".
    /// </summary>
    public enum LicenseTypes
    {
        [EnumDescription("None")]
        None = -1,
        [EnumDescription("Starter")]
        Starter = 0,
        [EnumDescription("Network")]
        Network = 10,
        [EnumDescription("Pro")]
        Pro = 20,
        [EnumDescription("Star")]
        Star = 21,
        [EnumDescription("Legend")]
        Legend = 22,
        [EnumDescription("Enterprise")]
        Enterprise = 30,
        [EnumDescription("Insider")]
        Insider = 40,
        [EnumDescription("Free Unlimited Trial")]
        FreeTrial = 100,
        [EnumDescription("Unlimited Access")]
        FreeLifetime = 101
    }
    /// <summary>
    /// Levels rise from Debug 0 to Fatal 4, and Off at 100 lies above every other member, so a
    /// minimum level of Off is higher than any message level.
    /// </summary>
    public enum LogLevels
    {
        Debug = 0,
        Info = 1,
        Warn = 2,
        Error = 3,
        Fatal = 4,
        Off = 100,
    }

    /// <summary>
    /// Values line up with the names: the leading three digits follow the first name segment (101
    /// MobileApplication, 102 CannedResponses, up to 111 TagsEdit), the next two the screen and the
    /// last two the action. For example, 1030124 is Channel_Home_SharedImage: 103 for Channel, 01
    /// for Home, 24 for the action.
    /// </summary>
    public enum MobileActionTypes
    {
        Unknown = 0,

        MobileApplication_Home_Load = 1010101,
        MobileApplication_Feedback_Load = 1010201,
        MobileApplication_Feedback_Create = 1010202,
        MobileApplication_Settings_Load = 1010301,

        MobileApplication_MainMenu_OpenTagExplorer = 1010420,
        MobileApplication_MainMenu_OpenVideoTopicsList = 1010421,
        MobileApplication_MainMenu_OpenCannedResponses = 1010422,
        MobileApplication_MainMenu_OpenTagLists = 1010423,
        MobileApplication_MainMenu_OpenComingSoon = 1010424,
        MobileApplication_MainMenu_OpenSettings = 1010425,
        MobileApplication_MainMenu_OpenFeedback = 1010426,
        MobileApplication_MainMenu_SignOut = 1010427,
        MobileApplication_MainMenu_OpenSelectChannel = 1010428,
        MobileApplication_MainMenu_Community = 1010429,

        MobileApplication_Upgrade_Load = 1010501,
        MobileApplication_Upgrade_Upgraded = 1010520,

        MobileApplication_WebPage_Load = 1010601,

        MobileApplication_Login_Load = 1010701,

        MobileApplication_App_Start = 1010820,
        MobileApplication_App_Resume = 1010821,

// ReSharper disable InconsistentNaming
        MobileApplication_App_Start_Old = 1070820,
        /// <summary>
        /// This member and the _Old member before it keep the last four digits of App_Start and
        /// App_Resume but lead with 107, the same leading digits as the SuggestedTags members.
        /// </summary>
        MobileApplication_App_Resume_Old = 1070821,
// ReSharper restore InconsistentNaming


        CannedResponses_List_Load = 1020101,
        /// <summary>
        /// Action digits 01, 02, 05, 06 and 07 recur across groups for Load, Create, Delete, Update
        /// and SelectItem, for example TagLists_List_Delete at 1060105.
        /// </summary>
        CannedResponses_List_Delete = 1020105,
        CannedResponses_List_SelectItem = 1020107,

        CannedResponses_Edit_Load = 1020201,
        CannedResponses_Edit_CreateOrUpdate = 1020206,

        /// <summary>
        /// Action digits from 20 upward mark the other events of a screen; under Channel_Home they
        /// run from 1030120 to 1030140 without a gap.
        /// </summary>
        Channel_Home_Load = 1030101,
        Channel_Home_UsedCannedResponse = 1030120,
        Channel_Home_HidComment = 1030121,
        Channel_Home_UnHidComment = 1030122,
        Channel_Home_DeletedComment = 1030123,
        Channel_Home_SharedImage = 1030124,
        Channel_Home_SharedUrl = 1030125,
        Channel_Home_ViewedChannelTab = 1030126,
        Channel_Home_ViewedNewsTab = 1030127,
        Channel_Home_ViewedToolsTab = 1030128,
        Channel_Home_ViewedCommentsTab = 1030129,
        Channel_Home_ViewedSocialTab = 1030130,
        Channel_Home_ViewedMilestonesTab = 1030131,

        Channel_Home_LoadedRecentUploadsFilter = 1030132,
        Channel_Home_LoadedIndustryNewsFilter = 1030133,
        Channel_Home_LoadedRecentCommentsFilter = 1030134,
        Channel_Home_LoadedMilestonesFilter = 1030135,

        Channel_Home_FilteredRecentUploads = 1030136,
        Channel_Home_FilteredIndustryNews = 1030137,
        Channel_Home_FilteredRecentComments = 1030138,
        Channel_Home_FilteredMilestones = 1030139,
        Channel_Home_LoadedRecentCommentsSettings = 1030140,

        Channel_SelectChannel_Load = 1030201,
        Channel_SelectChannel_Create = 1030202,
        Channel_SelectChannel_SelectItem = 1030207,

        Comments_CommentReply_Load = 1040101,
        Comments_CommentReply_Create = 1040102,

        Milestones_Milestone_Load = 1050101,
        Milestones_Milestone_ShareUrl = 1050120,
        Milestones_Milestone_SavePhoto = 1050121,

        TagLists_List_Load = 1060101,
        TagLists_List_Create = 1060102,
        TagLists_List_Delete = 1060105,
        TagLists_List_Update = 1060106,

        TagLists_Edit_Load = 1060201,

        SuggestedTags_Main_Load = 1070101,
        SuggestedTags_Main_CopyToVideo = 1070120,
        SuggestedTags_Main_CopyToTagLists = 1070121,
        SuggestedTags_Main_CopyToClipboard = 1070122,

        TagExplorer_Main_Load = 1080101,
        TagExplorer_Main_CopyToVideo = 1080120,
        TagExplorer_Main_CopyToTagLists = 1080121,
        TagExplorer_Main_CopyToClipboard = 1080122,
        TagExplorer_Main_Explore = 1080123,
        TagExplorer_Main_AutoComplete = 1080124,
        TagExplorer_Main_AddToVideo = 1080120,

        Video_Details_Load = 1090101,
        Video_Details_ExploreSpecificTag = 1090120,
        Video_Details_WatchVideo = 1090121,
        Video_Details_ViewedTagsTab = 1090122,
        Video_Details_ViewedCommentsTab = 1090123,
        Video_Details_ViewedPromoMaterialsTab = 1090124,
        Video_Details_ViewedScheduleTab = 1090125,
        Video_Details_ShareUrl = 1090126,
        Video_Details_CopyUrlToClipboard = 1090127,
        Video_Details_CopyTitleToClipboard = 1090128,
        Video_Details_CopyTagsToClipboard = 1090129,
        Video_Details_CopyDescriptionToClipboard = 1090130,
        Video_Details_CopyThumbnailUrlToClipboard = 1090131,
        Video_Details_CopyThumbnailImageToClipboard = 1090132,
        Video_Details_TagExplorer = 1090133,
        Video_Details_SuggestedTags = 1090134,
        Video_Details_SaveThumbnailImageToPhotos = 1090134,
        Video_Details_ViewedVideolyticsTab = 1090135,
        Video_Details_SendBestPracticeReport = 1090136,
        Video_Details_EditTags = 1090137,
        Video_Selector_Load = 1090201,


        VideoTopics_List_Load = 1100101,
        VideoTopics_List_Create = 1100102,
        VideoTopics_List_Delete = 1100105,
        VideoTopics_List_Update = 1100106,

        VideoTopics_List_FilteredList = 1100120,
        VideoTopics_List_ManuallyReorderdList = 1100121,

        VideoTopics_Edit_Load = 1100201,

        /// <summary>
        /// Under TagsEdit the last two digits split video-details actions (01 to 06) from the
        /// tag-list and detail actions (20 to 26).
        /// </summary>
        TagsEdit_Load_VideoDetails = 1110101,
        TagsEdit_Create_VideoDetails = 1110102,
        TagsEdit_Delete_VideoDetails = 1110105,
        TagsEdit_Update_VideoDetails = 1110106,

        TagsEdit_Load_TagListDetails = 1110120,
        TagsEdit_Details_AddVideoTag = 1110121,
        TagsEdit_Details_UpdateVideoTag = 1110122,
        TagsEdit_Details_DeleteVideoTag = 1110123,
        TagsEdit_Details_AddTagListTag = 1110124,
        TagsEdit_Details_UpdateTagListTag = 1110125,
        TagsEdit_Details_DeleteTagListTag = 1110126
    }
    /// <summary>
    /// General is 0, so unset feedback counts as General.
    /// </summary>
    public enum MobileFeedbackTypes
    {
        General = 0,
        Issue = 1,
        FeatureRequest = 2
    }

    /// <summary>
    /// Unknown at 0 keeps an unset license apart from the four named kinds.
    /// </summary>
    public enum MobileLicenseTypes
    {
        Unknown = 0,
        Limited = 1,
        MemberPerk = 2,
        LifetimeLicense = 3,
        UnlimitedSubscription = 4,
    }

    /// <summary>
    /// Other is 0, so an unset platform reads as Other rather than as one of the named platforms.
    /// </summary>
    public enum MobilePlatforms
    {
        Other = 0,
        Android = 1,
        iOS = 2,
        UWP = 3,
    }

    /// <summary>
    /// Unknown at 0 is the unset code; the named causes run 1 to 6.
    /// </summary>
    public enum MobileResultMessageCodes
    {
        Unknown = 0,
        AccessDenied = 1,
        OAuthTokenRefreshRequired = 2,
        BadInternet = 3,
        HttpException = 4,
        NoInternet = 5,
        UnableToGetApiChannel = 6
    }

    /// <summary>
    /// None is 0 and the severities rise Informational 1, Warning 2, Error 3, so comparing values
    /// compares severity.
    /// </summary>
    public enum MobileResultMessageTypes
    {
        None = 0,
        Informational = 1,
        Warning = 2,
        Error = 3
    }
    /// <summary>
    /// None is 0 and Other is 999, well above the named networks at 1 to 17, so new named members
    /// can be added below Other without touching it.
    /// </summary>
    public enum NetworkTypes
    {
        None = 0,
        ElroTra = 1,
        BentPixels = 2,
        Freedom = 3,
        McBeard = 4,
        SooperFly = 5,
        CultureMachine = 6,
        OptimizeGroup = 7,
        TubeAssist = 8,
        ScaleLab = 9,
        Zoonix = 10,
        StemDigital = 11,
        Purity = 12,
        Yeah1 = 13,
        Ping = 14,
        Fullscreen = 15,
        AmazingPixel = 16,
        Talentsy = 17,
        Other = 999
    }

    /// <summary>
    /// No member has 0 or 3, so either value cast to this type has no name.
    /// </summary>
    public enum NewsSourceTypes
    {
        TubularInsights = 1,
        TubeFilter = 2,
        YouTubeCreatorsBlog = 4,
        TheVideoInk = 5,
        WeTheUnicorns = 6,
        ElroTraBlog = 7,
    }

    /// <summary>
    /// Values run 0 to 4 and then 6 to 8; no member has 5.
    /// </summary>
    public enum OperationalStatusTypes
    {
        Waiting = 0,
        Cycling = 1,
        Complete = 2,
        Error = 3,
        Stopped = 4,
        VariationSet = 6,
        WaitingForVideoAnalytics = 7,
        ReadyForReview = 8
    }
    /// <summary>
    /// Horizontal is 0 and is what an unset field holds.
    /// </summary>
    public enum PageOrientations
    {
        Horizontal = 0,
        Vertical = 1
    }
    /// <summary>
    /// None at 0 is the unset frequency, followed by Daily, Weekly and Monthly.
    /// </summary>
    public enum PatreonNotificationFrequencyTypes
    {
        None = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3
    }

    /// <summary>
    /// Roles are spaced numbers, not a dense range, and ElroTraAdmin at 99 is the highest. A
    /// comparison such as "role &gt;= NetworkAdmin" includes every staff role.
    /// </summary>
    public enum RoleTypes
    {
        /// <summary>
        /// RegularUser at 1 is the lowest role; no member has 0, so an unassigned role field holds
        /// a value no member names.
        /// </summary>
        RegularUser = 1,
        NetworkAdmin = 10,
        PaladinAdmin = 60,
        /// <summary>
        /// Support, Sales and Marketing sit together at 70 to 72, so value &gt;= ElroTraSupport
        /// &amp;&amp; value &lt; ElroTraAdmin matches exactly these three.
        /// </summary>
        ElroTraSupport = 70,
        ElroTraSales = 71,
        ElroTraMarketing = 72,
        ElroTraAdmin = 99
    }
    /// <summary>
    /// Numeric order is not interval order: TenMinutes (3) and OneMinute (4) come after Weekly (2),
    /// so comparing values does not compare rotation lengths.
    /// </summary>
    public enum RotationTypes
    {
        Hourly = 0,
        Daily = 1,
        Weekly = 2,
        TenMinutes = 3,
        OneMinute = 4
    }

    /// <summary>
    /// Descriptions differ from member names for Append, shown as "Add To", and Prepend, shown as
    /// "Add Before".
    /// </summary>
    public enum ScheduledMetaUpdateDescriptionUpdateTypes
    {
        [EnumDescription("No action")]
        None = 0,
        [EnumDescription("Overwrite")]
        Overwrite = 1,
        [EnumDescription("Add To")]
        Append = 2,
        [EnumDescription("Add Before")]
        Prepend = 3,
        [EnumDescription("Remove")]
        Remove = 4
    }
    /// <summary>
    /// Values 0 to 4 match ScheduledMetaUpdateVideoOperationalStatusTypes; only this enum has
    /// Deleted at 5.
    /// </summary>
    public enum ScheduledMetaUpdateOperationalStatusTypes
    {
        Scheduled = 0,
        Processing = 1,
        Complete = 2,
        ScheduledRollback = 3,
        Error = 4,
        Deleted = 5
    }

    /// <summary>
    /// None at 0 is the unset choice, ahead of the three privacy settings.
    /// </summary>
    public enum ScheduledMetaUpdatePrivacyUpdateTypes
    {
        None = 0,
        Private = 1,
        Unlisted = 2,
        Public = 3
    }

    /// <summary>
    /// Remove is 3 here, while in the title and description update enums 3 is Prepend and Remove is
    /// 4, so casting between them changes the action.
    /// </summary>
    public enum ScheduledMetaUpdateTagsUpdateTypes
    {
        [EnumDescription("No action")]
        None = 0,
        [EnumDescription("Overwrite")]
        Overwrite = 1,
        [EnumDescription("Add")]
        Add = 2,
        [EnumDescription("Remove")]
        Remove = 3
    }
    /// <summary>
    /// SpecificVideos is 0 and is what an unassigned field holds.
    /// </summary>
    public enum ScheduledMetaUpdateTargetVideoTypes
    {
        SpecificVideos = 0,
        Playlists = 1,
        AllVideos = 2
    }

    /// <summary>
    /// None at 0 is the unset choice; Overwrite is 1 and Overlay 2.
    /// </summary>
    public enum ScheduledMetaUpdateThumbnailUpdateTypes
    {
        None = 0,
        Overwrite = 1,
        Overlay = 2
    }


    /// <summary>
    /// Numbering matches ScheduledMetaUpdateDescriptionUpdateTypes, but Append is shown here as
    /// "Add After" rather than "Add To".
    /// </summary>
    public enum ScheduledMetaUpdateTitleUpdateTypes
    {
        [EnumDescription("No action")]
        None = 0,
        [EnumDescription("Overwrite")]
        Overwrite = 1,
        [EnumDescription("Add After")]
        Append = 2,
        [EnumDescription("Add Before")]
        Prepend = 3,
        [EnumDescription("Remove")]
        Remove = 4
    }

    /// <summary>
    /// Has no Deleted member, so a 5 cast from ScheduledMetaUpdateOperationalStatusTypes has no
    /// name here.
    /// </summary>
    public enum ScheduledMetaUpdateVideoOperationalStatusTypes
    {
        Scheduled = 0,
        Processing = 1,
        Complete = 2,
        ScheduledRollback = 3,
        Error = 4
    }

    /// <summary>
    /// Initial at 0 is the default; Rollback is 1.
    /// </summary>
    public enum ScheduledMetaUpdateVideoUpdateTypes
    {
        Initial = 0,
        Rollback = 1
    }

    /// <summary>
    /// YouTube is 0 and is what an unset field holds.
    /// </summary>
    public enum SearchEngineTypes
    {
        YouTube = 0,
        Google = 1
    }

    /// <summary>
    /// These values are one higher than the same names in SearchResultTypes, so a plain cast shifts
    /// meaning: Channel (2) here becomes Playlist (2) there.
    /// </summary>
    public enum SearchResultProxyTypes
    {
        Video = 1,
        Channel = 2,
        Playlist = 3
    }

    /// <summary>
    /// Unknown is 3, last rather than 0, so an unset value reads as Video.
    /// </summary>
    public enum SearchResultTypes
    {
        Video = 0,
        Channel = 1,
        Playlist = 2,
        Unknown = 3
    }

    /// <summary>
    /// The link kinds run 1 to 6, with Admin at 98 and Custom at 99 set apart from them.
    /// </summary>
    public enum ShortenedUrlTypes
    {
        LastestVideo = 1,
        MostPopularVideo = 2,
        ChannelSubscription = 3,
        Video = 4,
        VideoInPlaylist = 5,
        ChannelPage = 6,

        Admin = 98,
        Custom = 99
    }

    /// <summary>
    /// No member has 0, so an unassigned value is unnamed.
    /// </summary>
    public enum ShowType
    {
        All = 1,
        InProgress = 2,
        Complete = 3
    }


    /// <summary>
    /// Facebook is 0 here but 1 in SocialSiteTypes, while Twitter is 2 in both, so a cast between
    /// the two keeps Twitter and shifts Facebook.
    /// </summary>
    public enum SocialAccountTypes
    {
        Facebook = 0,
        FacebookPage = 1,
        Twitter = 2,
        YouTube = 3
    }

    public enum SocialSiteTypes
    {
        Facebook = 1,
        Twitter = 2,
        GooglePlus = 3,
        Blogger = 4,
        Reddit = 5,
        Tumblr = 6,
        Pinterest = 7,
        Vkontakte = 8,
        LinkedIn = 9,
        StumbleUpon = 10,
        Odnoklassniki = 11,
        LiveJournal = 12,
        Digg = 13
    }

    /// <summary>
    /// None at 0 is the unset answer and Other at 7 is the last choice; underscored names stand as
    /// written.
    /// </summary>
    public enum SponsoredSurveyHeardAbout
    {
        None = 0,
        Friend = 1,
        YouTube_Expert = 2,
        Web_Search = 3,
        YouTube_Search = 4,
        Ad = 5,
        Conference = 6,
        Other = 7
    }


    /// <summary>
    /// None at 0 is the unset answer; Other is 8, after the seven listed reasons.
    /// </summary>
    public enum SponsoredSurveyNoPurchaseReason
    {
        None = 0,
        No_time_to_try = 1,
        Cant_afford = 2,
        Could_not_figure_out_how_to_Use = 3,
        Did_not_have_features_looking_for = 4,
        Did_not_see_value = 5,
        Could_not_find_price = 6,
        Not_ready_now_but_will_in_future = 7,
        Other = 8
    }

    /// <summary>
    /// No member has 0, so an unassigned status is unnamed.
    /// </summary>
    public enum SponsoredUpgradeStatuses
    {
        Upgraded = 1,
        WaitingForSponsoredVideo = 2
    }

    /// <summary>
    /// None at 0 is the unset kind, ahead of the four upgrade routes.
    /// </summary>
    public enum SponsoredUpgradeTypes
    {
        None = 0,
        SponsoredVideo = 1,
        SponsoredTweet = 2,
        FollowOnTwitter = 3,
        SponsoredSurvey = 4
    }

    /// <summary>
    /// Unknown at 0 is the unset action, ahead of the five named actions.
    /// </summary>
    public enum SubscriptionChannelHistoryActionTypes
    {
        Unknown = 0,
        ChannelAdded = 1,
        ChannelRemoved = 2,
        ChannelDowngraded = 3,
        NoteAdded = 4,
        ChannelTemporaryUpgrade = 5
    }

    /// <summary>
    /// Search is 0 and is what an unset field holds.
    /// </summary>
    public enum SuggestedTagCategoryTypes
    {
        Search = 0,
        Related = 1
    }

    /// <summary>
    /// No member has 0; Alert is 1 and ProductUpdate 2.
    /// </summary>
    public enum SystemMessageTypes
    {
        Alert = 1,
        ProductUpdate = 2
    }

    /// <summary>
    /// High is declared first but has the largest value, 3, so sorting by value ascending gives
    /// Low, Medium, High, and a higher number means a higher grade.
    /// </summary>
    public enum TagGradeTypes
    {
        High = 3,
        Medium = 2,
        Low = 1
    }

    /// <summary>
    /// Pending at 0 is the default; Error at 4 and UnderInvestigation at 5 follow Delivered
    /// numerically.
    /// </summary>
    public enum TranscriptionStatusTypes
    {
        Pending = 0,
        InProgress = 1,
        Compleete = 2,
        Delivered = 3,
        Error = 4,
        UnderInvestigation = 5
    }
}
