/*
 * Request naming one video and the tags to remove from it; Tags starts null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class RemoveTagsFromVideoProxy
    {
        [DataMember]
        public string YouTubeVideoId { get; set; }

        [DataMember]
        public List<string> Tags { get; set; }

    }
}
