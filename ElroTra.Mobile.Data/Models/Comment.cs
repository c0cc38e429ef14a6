/*
 * Holds one comment, copied field by field from its service proxy and converted back the same way,
 * so the two mappings must be kept in step. Hidden and IsMostRecentInThread raise change notices
 * for bound views; the rest are plain properties. IsMostRecentInThread and ParentComment are
 * outside the proxy mapping. Two fields are renamed on the way: the proxy's AuthorChannelId
 * becomes AuthorChannelYouTubeId, and its Comment becomes CommentText.
 */
using System;
using Newtonsoft.Json;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A YouTube comment on one of the channel's videos: a thread's top comment or a reply in it.
    /// </summary>
    public class Comment : BaseModel
    {
        private bool _hidden;
        /// <summary>
        /// Not filled from the proxy and not sent back, so it keeps whatever was last set on this
        /// object.
        /// </summary>
        private bool _isMostRecentInThread;

        public string YouTubeId { get; set; }

        public string ParentThreadId { get; set; }

        public string VideoId { get; set; }

        public string VideoThumbnailUrl { get; set; }

        public string AuthorChannelName { get; set; }

        public string AuthorChannelUrl { get; set; }

        public string AuthorChannelYouTubeId { get; set; }

        public string AuthorProfileImageUrl { get; set; }

        public string CommentText { get; set; }

        public DateTime CommentDate { get; set; }

        public bool IsReply { get; set; }

        public bool Hidden
        {
            get => _hidden;
            set => SetField(ref _hidden, value);
        }

        public bool IsMostRecentInThread
        {
            get => _isMostRecentInThread;
            set => SetField(ref _isMostRecentInThread, value);
        }

        /// <summary>
        /// Set by the list page (a top comment is its own parent), so it is not stored.
        /// </summary>
        [JsonIgnore]
        public Comment ParentComment { get; set; }

        public Comment()
        { }

        /// <summary>
        /// Id comes from the proxy, so a comment keeps the same data store key each time it is
        /// reloaded.
        /// </summary>
        public Comment(YouTubeCommentProxy fromProxy)
        {
            Id = fromProxy.Id;
            YouTubeId = fromProxy.YouTubeId;
            ParentThreadId = fromProxy.ParentThreadId;
            VideoId = fromProxy.VideoId;
            VideoThumbnailUrl = fromProxy.VideoThumbnailUrl;
            AuthorChannelName = fromProxy.AuthorChannelName;
            AuthorChannelUrl = fromProxy.AuthorChannelUrl;
            // The proxy's AuthorChannelId is stored under this renamed property; ConvertToProxy
            // maps it back.
            AuthorChannelYouTubeId = fromProxy.AuthorChannelId;
            AuthorProfileImageUrl = fromProxy.AuthorProfileImageUrl;
            // The comment body is held as CommentText because the proxy's property is named
            // Comment.
            CommentText = fromProxy.Comment;
            CommentDate = fromProxy.CommentDate;
            IsReply = fromProxy.IsReply;
            Hidden = fromProxy.Hidden;
        }

        /// <summary>
        /// Sends back the same 13 fields the constructor reads; IsNew, IsDeleted,
        /// IsMostRecentInThread and ParentComment stay local.
        /// </summary>
        public YouTubeCommentProxy ConvertToProxy()
        {
            return new YouTubeCommentProxy
            {
                Id = Id,
                YouTubeId = YouTubeId,
                ParentThreadId = ParentThreadId,
                VideoId = VideoId,
                VideoThumbnailUrl = VideoThumbnailUrl,
                AuthorChannelName = AuthorChannelName,
                AuthorChannelUrl = AuthorChannelUrl,
                AuthorChannelId = AuthorChannelYouTubeId,
                AuthorProfileImageUrl = AuthorProfileImageUrl,
                Comment = CommentText,
                CommentDate = CommentDate,
                IsReply = IsReply,
                Hidden = Hidden
            };
        }
    }
}
