/*
 * Syncs YouTube comments between the server's mobile API and the local DataStore. GetRemoteAsync
 * fetches a channel's comments, stores them and reports which ones are new. SaveAsync, DeleteAsync
 * and HideCommentAsync each post one change and apply it locally only on a non-null reply;
 * otherwise they answer null or false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Comments on the context channel's videos; writes go to the server first and are stored
    /// locally only when it succeeds.
    /// </summary>
    public class CommentsService : BaseService
    {
        /// <summary>
        /// Loads every Comment kept under the key built from BaseModel.DataStoreChannelId;
        /// GetRemoteAsync compares its fetched comments against this list.
        /// </summary>
        public static async Task<List<Comment>> GetLocalAsync()
        {
            return await DataStore.GetObjects<Comment>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId)).ConfigureAwait(false);
        }

        public static async Task<GetRemoteResult<Comment>> GetRemoteAsync(string channelYouTubeId)
        {
            var remote = await GetRemoteAsync<List<YouTubeCommentProxy>>(ApplicationSettings.GetFullUrl("/mobileapi/youtubecomments/getall_v2?channelId=" + channelYouTubeId)).ConfigureAwait(false);
            // A failed fetch returns null before anything local is read or written.
            if (remote == null)
                return null;

            // Must be read before InsertObjects below; read afterwards, every fetched comment
            // would already be local and NewItems would always be empty.
            var localComments = await GetLocalAsync().ConfigureAwait(false);
            var comments = remote.Select(p => new Comment(p)).ToList();
            await DataStore.InsertObjects(comments);

            // Matching is by YouTubeId. Example: stored {A, B}, fetched {B, C} gives Items {B, C}
            // and NewItems {C}.
            return new GetRemoteResult<Comment>
            {
                Items = comments,
                NewItems = comments.Where(c => !localComments.Any(l => l.YouTubeId == c.YouTubeId)).ToList()
            };
        }

        /// <summary>
        /// Posts replyText as a reply in parentComment's thread, as the context channel (whose
        /// thumbnail is its avatar). Null when the server refuses.
        /// </summary>
        public static async Task<Comment> SaveAsync(Comment parentComment, string channelThumbnailUrl, string replyText)
        {
            // A reply to a reply reuses its parent's ParentThreadId, while a reply to a top-level
            // comment uses that comment's YouTubeId as the thread id, so replies always hang off a
            // top-level thread.
            var reply = new YouTubeCommentProxy
            {
                ParentThreadId = parentComment.IsReply ? parentComment.ParentThreadId : parentComment.YouTubeId,
                VideoId = parentComment.VideoId,
                VideoThumbnailUrl = parentComment.VideoThumbnailUrl,
                AuthorChannelId = ApplicationSettings.ContextChannelYouTubeId,
                AuthorProfileImageUrl = channelThumbnailUrl,
                Comment = replyText,
                IsReply = true
            };
            var result = await PostRemoteAsync<YouTubeCommentProxy>(ApplicationSettings.GetFullUrl("/mobileapi/youtubecomments/reply_v2"), reply).ConfigureAwait(false);
            if (result == null)
                return null;

            // Built from the server's returned proxy rather than from reply, so the stored copy
            // holds whatever the server filled in.
            var comment = new Comment(result);
            await DataStore.InsertObject(comment);
            return comment;
        }

        public static async Task<bool> DeleteAsync(Comment comment)
        {
            var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/youtubecomments/delete_v2"), comment.ConvertToProxy()).ConfigureAwait(false);
            if (result == null)
                return false;

            // Reached only after the server accepted the delete; when false is returned, the
            // comment stays stored.
            await DataStore.DeleteObject(comment);
            return true;
        }

        public static async Task<bool> HideCommentAsync(Comment comment)
        {
            var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/youtubecomments/hide_v2"), comment.ConvertToProxy()).ConfigureAwait(false);
            if (result == null)
                return false;

            // This changes the caller's object too, which is then stored again so the local copy
            // reads as hidden.
            comment.Hidden = true;
            await DataStore.InsertObject(comment);
            return true;
        }
    }
}
