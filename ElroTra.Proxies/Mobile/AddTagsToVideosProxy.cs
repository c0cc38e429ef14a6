/*
 * Serializable request holding video ids and tags to add; with no constructor, both lists start
 * null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class AddTagsToVideosProxy
    {
        [DataMember]
        public List<string> VideoIdsToUpdate { get; set; }

        [DataMember]
        public List<string> Tags { get; set; }
    }
}
