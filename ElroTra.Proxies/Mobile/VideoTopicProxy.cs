/*
 * Data contract for a video topic kept per YouTube channel. It holds a title, notes, a completion
 * flag, an int Priority and a Source type, plus a soft-delete flag and created and modified dates.
 * No range is enforced on Priority here.
 */
using System;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class VideoTopicProxy
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string YouTubeChannelId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public bool IsComplete { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public VideoTopicSourceTypes Source { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateModified { get; set; }
    }
}
