/*
 * Data contract for a named list of tag strings owned by a YouTube channel, with a soft-delete
 * flag and created and modified dates. Tags is a list, so the order and any duplicates are kept as
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class TagListProxy_v2
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string YouTubeChannelId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<string> Tags { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateModified { get; set; }
    }
}
