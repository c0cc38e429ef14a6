/*
 * Data contract for a playlist. Tags is a single string rather than a list, and Privacy is free
 * text.
 */
using System;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class PlaylistProxy
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Privacy { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Tags { get; set; }

        [DataMember]
        public string ChannelId { get; set; }

        [DataMember]
        public DateTime UploadDate { get; set; }
    }
}
