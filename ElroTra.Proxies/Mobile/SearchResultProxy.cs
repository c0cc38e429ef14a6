/*
 * Data contract for one search hit, with an Order position, a result type and separate video,
 * channel and playlist slots. Nothing here ties the type value to which slot is filled.
 */
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class SearchResultProxy
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public int Order { get; set; }

        [DataMember]
        public SearchResultProxyTypes SearchResultType { get; set; }

        [DataMember]
        public YouTubeVideoProxy Video { get; set; }

        [DataMember]
        public YouTubeChannelProxy Channel { get; set; }

        [DataMember]
        public PlaylistProxy Playlist { get; set; }
    }
}
