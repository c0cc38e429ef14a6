/*
 * Minimal channel data contract carrying only the channel's id and title.
 */
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class YouTubeChannelProxy
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Title { get; set; }
    }
}
