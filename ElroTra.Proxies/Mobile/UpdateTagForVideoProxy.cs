/*
 * Request to replace one tag on one video: OldTag names the tag to change and NewTag gives its
 * replacement.
 */
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class UpdateTagForVideoProxy
    {
        [DataMember]
        public string YouTubeVideoId { get; set; }

        [DataMember]
        public string OldTag { get; set; }

        [DataMember]
        public string NewTag { get; set; }
    }
}
