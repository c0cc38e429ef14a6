/*
 * Defines integer-backed enums for A/B test kinds, affiliate tiers, billing entities, activity-log
 * and channel-action codes, add-social-account outcomes and cancel reasons. It also defines two
 * attributes that each carry one string. The types do not reference each other. Most enums give
 * every member an explicit value, so reordering members does not change the integer each converts
 * to, but renumbering one does.
 */
using System;

namespace ElroTra.Proxies.Enums
{
	/// <summary>
	/// Members are numbered 0 to 2, so an unset field of this type reads as VideoABTest.
	/// </summary>
	public enum ABTestTypes
	{
		VideoABTest = 0,
		VideoThumbnailABTest = 1,
		ChannelABTest = 2
	}

	public enum AffiliateTypes
	{
		Standard = 0,
		VIP = 1,
		Super = 2
	}

	public enum BillingEntityTypes
	{
		None = 0,
		NamedChannels = 1,
		Network = 2
	}

	/// <summary>
	/// Values 1 to 24 are the quick-links menu entries, and later entries jump in steps of ten (30,
	/// 40, 50, 60). A new entry needs a number that is not yet taken so existing codes keep their
	/// meaning.
	/// </summary>
	public enum ActivityLogTypes
	{
		/// <summary>
		/// Unknown is 0, which is also what default(ActivityLogTypes) holds.
		/// </summary>
		Unknown = 0,

		// start quicklinks menu
		QuickLinksMenu_MyAccount = 1,
		QuickLinksMenu_HealthReport = 2,
		QuickLinksMenu_CompetitorScorecard = 3,
		QuickLinksMenu_BrandAlerts = 4,
		QuickLinksMenu_ABTests = 5,
		QuickLinksMenu_BackupsAndExports = 6,
		QuickLinksMenu_CannedResponses = 7,
		QuickLinksMenu_Settings = 8,
		QuickLinksMenu_CommunityForums = 9,
		QuickLinksMenu_TipsAndTricks = 10,
		QuickLinksMenu_SuggestAFeature = 11,
		QuickLinksMenu_KnowledgeBase = 12,
		QuickLinksMenu_Dashboard = 13,
		QuickLinksMenu_MyVideos = 14,
		QuickLinksMenu_Playlists = 15,
		QuickLinksMenu_LiveStreaming = 16,
		QuickLinksMenu_Comments = 17,
		QuickLinksMenu_Messages = 18,
		QuickLinksMenu_Subscribers = 19,
		QuickLinksMenu_Analytics = 20,
		QuickLinksMenu_Realtime = 21,
		QuickLinksMenu_TagExplorer = 22,
		QuickLinksMenu_VideoTopicPlanner = 23,
		QuickLinksMenu_BestTimeToPublish = 24,
		
	
		// end quicklinks
		PublishToFacebook_Blocked = 30,
		BulkPublishToFacebook_UpgradeClick = 40,
		ShowUpgradePage = 50,
		Layout_SubmitDebugCode = 60
	}

	/// <summary>
	/// Only a public parameterless constructor is declared here, so the class acts as a scope for
	/// the nested enum, which is written as SocialAccountResponses.AddSocialAccountResponseTypes.
	/// </summary>
	public class SocialAccountResponses
	{
		public SocialAccountResponses() { }

		/// <summary>
		/// No member has an explicit value, so they count from 0 in declaration order: Success is 0
		/// and AlreadyExistsTrialUser is 9. Inserting a member anywhere but the end shifts every
		/// later value.
		/// </summary>
		public enum AddSocialAccountResponseTypes
		{
			Success,
			AlreadyExists,
			AccessDenied,
			MaxAccounts,
			Unknown,
			SelectFacebookPage,
			NoFacebookPagesFound,
			AllFacebookPagesAlreadyAdded,
			NoLinkedYouTubeAccount,
			AlreadyExistsTrialUser
		}
	}


	/// <summary>
	/// Type of notification to use when final cancelable entity is deleted
	/// </summary>
	public enum CancelReasonTypes
	{
		/// <summary>
		/// No specific reason for cancelling, most likely user is churning
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Values are grouped by tens, and a related variant takes the next number, as
		/// FailedPayment 10 and InitialFailedPayment 11 do.
		/// </summary>
		FailedPayment = 10,
		InitialFailedPayment = 11,
		UserCancelled = 20,
		CancelledToUpgrade = 30,
		DuplicateOrder = 40,

		AdminCancelled = 50
	}


	/// <summary>
	/// Each tool gets its own block of 100, and a tool's further actions take the following
	/// numbers: AnimatedGifGenerator_Generate is 200 and AnimatedGifGenerator_Share is 201. Some
	/// blocks are split by tens, such as CompetitorsUploadAlert_Fetch at 2210 after
	/// CompetitorsScorecard_View at 2200.
	/// </summary>
	public enum ChannelActionTypes
	{
		Unknown = 0,
		AdvancedVideoEmbedding_Use = 100,
		AnimatedGifGenerator_Generate = 200,
		AnimatedGifGenerator_Share = 201,
		AnnotationTemplates_Applied = 300,
		BestTimeToPublish_Calculate = 400,
		BrandAlerts_Fetch = 500,
		BulkCopyAnnotations_Copy = 600,
		BulkCopyCards_Copy = 700,
		BulkDeleteAnnotations_Delete = 800,
		BulkDeleteCards_Delete = 900,
		BulkFindReplaceAppent_Find = 1000,
		BulkFindReplaceAppend_FindAndUpdate = 1001,
		BulkPublishToFacebook_Publish = 1100,
		BulkThumbnailOverlays_Add = 1200,
		BulkThumbnailOverlays_Remove = 1201,
		BulkUpdateAnnotations_Update = 1300,
		BulkUpdateCards_Update = 1400,
		CannedResponses_Use = 1500,
		CaptionsService_Order = 1600,
		CardTemplates_Apply = 1700,
		ChannelBackup_Backup = 1800,
		Channelytics_Use = 1900,
		CommentFilters_ApplyFilter = 2000,
		CommunityConnect_External = 2100,
		CommunityConnect_Internal = 2101,
		CompetitorsScorecard_View = 2200,
		CompetitorsUploadAlert_Fetch = 2210,
		DefaultUploadProfiles_Apply = 2300,
		DescriptionPromotion_Promote = 2400,
		FeaturedVideoPromotions_Promote = 2500,
		HealthReport_View = 2600,
		LanguageAnalysis_Use = 2700,
		PickAWinner_Pick = 2800,
		PublishToFacebook_Publish = 2900,

		/// <summary>
		/// These three values, 2970 to 2972, sit between PublishToFacebook_Publish (2900) and
		/// QuickLinksMenu_Click (3000), inside the gap before the next hundred.
		/// </summary>
		QuickEditToolbar_PlaylistEdit = 2970,
		QuickEditToolbar_MyVideosEdit = 2971,
		QuickEditToolbar_VideoClick = 2972,
		QuickLinksMenu_Click = 3000,
		ScheduleGoLive_Schedule = 3100,
		SearchRanking_View = 3200,
		ShareTracker_Track = 3300,
		SocialMonitor_View = 3400,
		SubscriberExport_Export = 3500,
		SubscriberOutreach_ViewSocial = 3600,
		SuggestedTags_Use = 3700,
		SunsetVideos_Schedule = 3800,
		TagExplorer_TagExplored = 3900,
		TagSorter_Sorted = 4000,
		AutoTranslator_Use = 4100,
		ThumbnailGenerator_Use = 4200,
		VideoAbTests_Use = 4300,
		VideoTopicPlanner_SaveComment = 4400,
		VideoTopicPlanner_Use = 4401,
		ViewAndCopyVideoTags_Copy = 4500,
		WatchPageStats_Stats = 4600,
		BulkCopyEndScreen_Copy = 4700,
		Playlists_BulkUpdate = 4800,
		Playlist_UpdateOrdering = 4810,
		UploadChecklist_CompletedItem = 4900,
		BestPractice_UserCompleted = 5000,
		Opportunities_MarkedAsComplete = 5100,
		Opportunities_UserCompleted = 5101,
		NotificationMenu_PostCommentReply = 5200,
		CommentCloud_Show = 5300,
		EndScreenTemplates_Apply = 5400,
		SocialBluebookValuation_GetValue = 5500,
		BulkUpdateEndScreens_Update = 5600,
		ExportComments_Export = 5700,
		TagLists_Export = 5800,
        CopyTo_Export = 5900,
        /// <summary>
        /// Numbering steps by 100 up to 6000, then jumps to 7000 for Videolytics.
        /// </summary>
        KeywordRankingReport = 6000,
		Videolytics = 7000,
		SearchTermAnalysis_Use = 7100,
		InstaSuggest_Use = 7200
	}

	/// <summary>
	/// Attribute for specifying the category of the action for sorting
	/// </summary>
	public class ElroTraToolCategory : Attribute
	{
		/// <summary>
		/// An attribute can only be applied where its constructor is accessible, so with an
		/// internal constructor only code in this assembly can apply it.
		/// </summary>
		internal ElroTraToolCategory(string category)
		{
			this.Category = category;
		}

		/// <summary>
		/// Set only through the constructor, so the category is fixed once the attribute instance
		/// exists.
		/// </summary>
		public string Category
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Attribute for specifying an action's FontAwesome Icon
	/// </summary>
	public class ElroTraToolIcon : Attribute
	{
		/// <summary>
		/// Internal like the constructor of ElroTraToolCategory, so only code in this assembly can
		/// apply this attribute.
		/// </summary>
		internal ElroTraToolIcon(string icon)
		{
			this.Icon = icon;
		}

		public string Icon
		{
			get;
			private set;
		}
	}
}
