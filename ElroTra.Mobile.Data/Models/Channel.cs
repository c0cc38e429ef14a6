using System;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A YouTube channel of a user, with its tokens.
    /// </summary>
    public class Channel : BaseModel
    {
        private long _subscriberCount;
        private bool _hasSubscriberCountHidden;
        private DateTime? _subscriberCountLocalRefreshDate;

        public Guid UserId { get; set; }

        public string YouTubeId { get; set; }

        public string Title { get; set; }

        public string ThumbnailUrl { get; set; }

        public string BannerUrl { get; set; }

        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public Guid Token { get; set; }

        public long UploadsCount { get; set; }

        public long VideoViewsCount { get; set; }

        public LicenseTypes LicenseType { get; set; }

        /// <summary>
        /// Setting the count also records when it was refreshed here; the stored date is read
        /// after it, so loading keeps the saved date.
        /// </summary>
        public long SubscriberCount
        {
            get => _subscriberCount;
            set
            {
                SetField(ref _subscriberCount, value);
                SubscriberCountLocalRefreshDate = DateTime.Now;
            }
        }

        public DateTime? SubscriberCountLocalRefreshDate
        {
            get => _subscriberCountLocalRefreshDate;
            set => SetField(ref _subscriberCountLocalRefreshDate, value);
        }

        public bool HasSubscriberCountHidden
        {
            get => _hasSubscriberCountHidden;
            set => SetField(ref _hasSubscriberCountHidden, value);
        }

        /// <summary>
        /// Each read appends a fresh noCache value, so an image view loads the thumbnail again.
        /// </summary>
        public string NotCachedThumbnailUrl => ThumbnailUrl + "?noCache=" + Guid.NewGuid().ToString();

        /// <summary>
        /// Keyed by user and id, so the channels of a user are found by the user id.
        /// </summary>
        public override string DataStoreId => BuildDataStoreKey(GetType().Name, UserId.ToString(), Id.ToString());

        public Channel()
        { }

        public Channel(Guid userId, YouTubeChannelProxy_v2 fromProxy)
        {
            Id = fromProxy.Id;
            UserId = userId;
            YouTubeId = fromProxy.YouTubeId;
            Title = fromProxy.Title;
            ThumbnailUrl = fromProxy.ThumbnailUrl;
            BannerUrl = fromProxy.BannerUrl;
            AccessToken = fromProxy.AccessToken;
            RefreshToken = fromProxy.RefreshToken;
            Token = fromProxy.Token;
            SubscriberCount = fromProxy.SubscriberCount;
            HasSubscriberCountHidden = fromProxy.HasSubscriberCountHidden;
            UploadsCount = fromProxy.UploadsCount;
            VideoViewsCount = fromProxy.VideoViewsCount;
            LicenseType = fromProxy.LicenseType;
        }
    }
}
