/*
 * Keeps the locally stored list of a channel's videos and their tags in step with the app's web
 * API. Tag edits and deletions are posted remotely first and mirrored in the DataStore only when
 * the post returns a non-null result. GetRemoteAsync merges the full remote list with the cached
 * copies, carrying over view counts and tag ranks. Deletions are soft: RemoveAsync flags a video,
 * and GetLocalAsync and GetRemoteAsync then leave it out. RemoveOldVideosAsync deletes untitled
 * videos and any video beyond the 50 most recently published.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;
using ElroTra.Proxies.Mobile;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Mobile.Data.Helpers;
using Newtonsoft.Json;
using System.Reflection;

namespace ElroTra.Mobile.Services
{
    public class VideosService : BaseService
    {
        /// <summary>
        /// Set while GetRemoteAsync runs and cleared in its finally block; a call made while
        /// another is in progress returns null at once instead of waiting for the result.
        /// </summary>
        private static bool _isGettingRemote;

        /// <summary>
        /// A new tag goes to the add endpoint and an existing one to the update endpoint, which
        /// names both the old and new values. oldTag.Id is read after either post, so oldTag must
        /// be non-null even when newTag.IsNew is true.
        /// </summary>
        public static async Task<bool> SaveVideoTag(Video video, VideoTag newTag, VideoTag oldTag)
        {
            if (newTag.IsNew)
            {
                YouTubeVideoProxy toAddTag = new YouTubeVideoProxy
                {
                    Id = video.YouTubeId,
                    Tags = new List<string> { newTag.TagValue }
                };

                var result = await PostRemoteAsync(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/addtags_v2"), toAddTag, true);
                if (result == null)
                    return false;
            }
            else
            {
                UpdateTagForVideoProxy updateTag = new UpdateTagForVideoProxy
                {
                    YouTubeVideoId = video.YouTubeId,
                    OldTag = oldTag.TagValue,
                    NewTag = newTag.TagValue
                };

                var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/updatetag"), updateTag, true);
                if (result == null)
                    return false;
            }

            //update our local copy
            video.TagsList.RemoveAll(t => t.Id == oldTag.Id);
            // The list entry with the old tag's Id is swapped for the new tag in memory, and only
            // the new tag is written to the DataStore.
            video.TagsList.Add(newTag);

            //save data
            await DataStore.InsertObject(newTag);

            return true;
        }

        /// <summary>
        /// The web removal comes first; if it returns null, nothing is deleted locally and false is
        /// returned.
        /// </summary>
        public static async Task<bool> DeleteTagFromVideo(Video video, VideoTag tag)
        {
            //remove from web
            RemoveTagsFromVideoProxy removeTags = new RemoveTagsFromVideoProxy
            {
                YouTubeVideoId = video.YouTubeId,
                Tags = new List<string> { tag.TagValue }
            };

            var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/removetags"), removeTags, true).ConfigureAwait(false);

            if (result == null)
                return false;

            await DataStore.DeleteObject(tag);
            return true;
        }

        public static async Task<bool> DeleteTagsFromVideo(Video video, List<VideoTag> tags)
        {

            // All values go in one request, so the remote call either succeeds for the whole batch
            // or the method returns false before any local delete.
            List<string> tagValues = tags.ConvertAll(x => x.TagValue);
            //remove from web
            RemoveTagsFromVideoProxy removeTags = new RemoveTagsFromVideoProxy
            {
                YouTubeVideoId = video.YouTubeId,
                Tags = tagValues
            };

            var result = await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/removetags"), removeTags, true).ConfigureAwait(false);

            if (result == null)
                return false;
            //remove from local datastore
            foreach (var tag in tags)
            {
                // Local rows are deleted one at a time after the single remote success.
                await DataStore.DeleteObject(tag);

            }
            return true;
        }

        public static async Task RemoveOldVideosAsync()
        {
            // Ordering below runs over this full list as read at the start, so untitled videos
            // also take part in the newest-50 cutoff.
            var allVideos = await DataStore.GetObjects<Video>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId));
            var deleteUnTitledVideos = allVideos.Where(v => string.IsNullOrWhiteSpace(v.Title)).ToList();
            if(deleteUnTitledVideos.Any())
            {
                await DataStore.DeleteObjects(deleteUnTitledVideos);
            }

            // Keeps the 50 most recently published; with 60 stored videos the 10 oldest are
            // deleted.
            var deleteVideos = allVideos.OrderByDescending(v => v.DatePublished).Skip(50).ToList();
            if(deleteVideos.Any())
            {
                await DataStore.DeleteObjects(deleteVideos);
            }
        }

        public static async Task<List<Video>> GetLocalAsync()
        {
            var path = BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId);
            // Soft-deleted videos and videos with blank titles are stored but hidden from callers
            // here.
            return (await DataStore.GetObjects<Video>(path)
                    .ConfigureAwait(false)).Where(v => !v.IsDeleted && !string.IsNullOrWhiteSpace(v.Title)).ToList();
        }

        public static async Task<GetRemoteResult<Video>> GetRemoteAsync()
        {
            if (_isGettingRemote) return null;

            try
            {
                _isGettingRemote = true;
                var localVideos = await DataStore.GetObjects<Video>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId));

                // Always asks for the complete list; the sinceDate value in the query is the
                // literal text null.
                var remote = await GetRemoteAsync<List<YouTubeVideoProxy>>(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/getall_v2?sinceDate=null")).ConfigureAwait(false);

                if (remote == null) return null;

                var videos = remote.Select(v => new Video(v)).ToList();
                // A video flagged deleted locally is dropped from the remote set, so a soft
                // deletion survives every refresh; untitled videos are dropped too.
                videos = videos.Where(v => !localVideos.Any(lv => lv.Id == v.Id && lv.IsDeleted) && !string.IsNullOrWhiteSpace(v.Title)).ToList();

                foreach (var video in videos)
                {
                    var existing = localVideos.FirstOrDefault(lv => lv.Id == video.Id);

                    if (existing != null)
                    {
                        // Change since the last sync: 120 remote views against 100 cached gives a
                        // ViewChange of 20.
                        video.ViewChange = video.Views - existing.Views;
                        // Tag ranks and their refresh time stay with the cached copy, so they are
                        // looked up at most once a day.
                        video.DateTagRanksRefreshed = existing.DateTagRanksRefreshed;
                        // Tags are matched by Id; a tag with no cached counterpart starts at rank
                        // 0.
                        foreach (var tag in video.TagsList)
                            tag.TagRank = existing.TagsList.FirstOrDefault(t => t.Id == tag.Id)?.TagRank ?? 0;
                    }
                }


                // A video counts as new only if no cached video shares its Id.
                var newItems = videos.Where(v => !localVideos.Any(l => l.Id == v.Id)).ToList();

                // A video whose URL already exists locally is also not reported as new, even if
                // its Id differs.
                newItems.RemoveAll(n => localVideos.Any(l => l.Url == n.Url));

                // All filtered videos are written back, so the store picks up the carried-over
                // view changes and tag ranks; locally deleted ones are skipped and keep their
                // deleted flag.
                await DataStore.InsertObjects(videos);

                if (newItems.Count > 0)
                {
                    var newItemsJson = JsonConvert.SerializeObject(newItems);
                    var localItemsJson = JsonConvert.SerializeObject(localVideos);

                    MobileErrorsService.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                            MethodBase.GetCurrentMethod().Name, "NewItems:[" + newItemsJson + "]," +
                            "AllItems:[" + localItemsJson + "]",false,"");
                } 

                return new GetRemoteResult<Video>
                {
                    Items = videos,
                    NewItems = newItems
                };
            }
            finally
            {
                _isGettingRemote = false;
            }
        }

        /// <summary>
        /// Flags the video instead of deleting it, so GetLocalAsync hides it and GetRemoteAsync
        /// won't bring it back; the result is always true.
        /// </summary>
        public static async Task<bool> RemoveAsync(Video video)
        {
            video.IsDeleted = true;
            await DataStore.InsertObject(video);
            return true;
        }
        public static async Task SaveVideoLocal(Video video) => await DataStore.InsertObject(video);
    }
}
