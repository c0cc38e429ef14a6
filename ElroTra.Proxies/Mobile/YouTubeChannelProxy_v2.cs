/*
 * Data contract for one connected YouTube channel. It holds a Guid Id separate from the string
 * YouTubeId, the owning UserId, its own tokens, thumbnail and banner URLs, and the license type.
 * The subscriber, upload and view counts are longs, and SubscriberCount travels together with the
 * HasSubscriberCountHidden flag.
 */
using System;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class YouTubeChannelProxy_v2
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string YouTubeId { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public Guid Token { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string ThumbnailUrl { get; set; }

        [DataMember]
        public string BannerUrl { get; set; }

        [DataMember]
        public long SubscriberCount { get; set; }

        [DataMember]
        public bool HasSubscriberCountHidden { get; set; }

        [DataMember]
        public long UploadsCount { get; set; }

        [DataMember]
        public long VideoViewsCount { get; set; }

        [DataMember]
        public LicenseTypes LicenseType { get; set; }
    }
}
