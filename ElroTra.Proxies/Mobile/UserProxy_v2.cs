/*
 * Data contract for a user as the server sends it: ids, tokens, time zone, license, log level and
 * channels. Each nested YouTubeChannelProxy_v2 in YouTubeChannels carries its own Token,
 * AccessToken and RefreshToken, separate from the user's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class UserProxy_v2
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public Guid Token { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string AccessToken { get; set; }

        [DataMember]
        public string RefreshToken { get; set; }

        [DataMember]
        public string TimeZoneId { get; set; }

        [DataMember]
        public MobileLicenseTypes MobileLicenseType { get; set; }

        [DataMember]
        public LogLevels LogLevel { get; set; }

        [DataMember]
        public List<YouTubeChannelProxy_v2> YouTubeChannels { get; set; }
    }
}
