/*
 * Data contract for one uploaded log entry. MobileErrorsService.UploadLogs converts the stored
 * MobileError records not yet uploaded into these and posts them as one list. The client fields
 * describe the device, app version and platform at the time of logging.
 */
using System;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class MobileErrorProxy
    {
        [DataMember]
        public DateTime ClientDateLogged { get; set; }

        [DataMember]
        public string ClientVersion { get; set; }

        [DataMember]
        public string Details { get; set; }

        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string DeviceModel { get; set; }

        [DataMember]
        public bool DisplayedToUser { get; set; }

        [DataMember]
        public string IdForUser { get; set; }

        [DataMember]
        public string LocalInstallId { get; set; }

        [DataMember]
        public string LocalDeviceId { get; set; }

        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// Only levels at or above ApplicationSettings.LogLevel get here, since
        /// MobileErrorsService.Log drops lower entries before storing them.
        /// </summary>
        [DataMember]
        public LogLevels LogLevel { get; set; }

        [DataMember]
        public MobilePlatforms MobilePlatform { get; set; }

        [DataMember]
        public string PlatformVersion { get; set; }

        [DataMember]
        public string RecentPages { get; set; }

        /// <summary>
        /// Null for entries logged through LogDebug, which passes no server error id; LogError
        /// fills it only when its caller gives one.
        /// </summary>
        [DataMember]
        public Guid? ServerErrorId { get; set; }

        [DataMember]
        public Guid? UserId { get; set; }

        [DataMember]
        public string YouTubeChannelId { get; set; }
    }
}
