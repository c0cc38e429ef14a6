/*
 * Data contract pairing a video id with scored tag suggestions; Tags starts empty rather than
 * null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class SuggestedTagsProxy
    {
        public SuggestedTagsProxy() { Tags = new List<TagScoreProxy>(); }

        [DataMember]
        public string VideoId { get; set; }

        [DataMember]
        public List<TagScoreProxy> Tags { get; set; }
    }
}
