using System;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    /// <summary>
    /// Id is a Guid, while VideoId and the author ids are plain strings with no format check.
    /// </summary>
    [DataContract]
    public class YouTubeCommentProxy
    {
        [DataMember]
        public Guid Id { get; set; }


        [DataMember]
        public DateTime CommentDate { get; set; }

        [DataMember]
        public string AuthorChannelName { get; set; }

        [DataMember]
        public string AuthorChannelUrl { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public string AuthorChannelId { get; set; }

        /// <summary>
        /// Nothing here ties AuthorUserId to AuthorChannelId; each is set on its own.
        /// </summary>
        [DataMember]
        public string AuthorUserId { get; set; }

        [DataMember]
        public string AuthorProfileImageUrl { get; set; }

        [DataMember]
        public string VideoId { get; set; }

        /// <summary>
        /// Indicates the number of replies to this comment... this lets us know if the comment has any replies... exists at the top level comments only
        /// </summary>
        [DataMember]
        public long? TotalReplyCount { get; set; }

        [DataMember]
        public string YouTubeId { get; set; }

        [DataMember]
        public string ParentThreadId { get; set; }

        [DataMember]
        public bool IsReply { get; set; }

        [DataMember]
        public bool Hidden { get; set; }

        [DataMember]
        public string VideoThumbnailUrl { get; set; }
    }
}
