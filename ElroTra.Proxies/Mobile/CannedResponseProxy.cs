/*
 * Data contract for a named template owned by a YouTube channel; only [DataMember] properties are
 * serialized. IsDeleted flags a deletion inside the record itself, next to the created and
 * modified dates.
 */
using System;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class CannedResponseProxy
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string YouTubeChannelId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Template { get; set; }

        [DataMember]
        public bool IsDeleted { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }

        [DataMember]
        public DateTime DateModified { get; set; }
    }
}
