/*
 * Keeps the user's tag lists in sync between the server and the local data store. Each change is
 * posted to the server first, and the local store is touched only after the server answers with a
 * non-null result. GetRemoteAsync pulls the lists changed since the newest local modification date
 * and stores them. AddTagsToTagList edits a list in memory and then hands it to SaveAsync.
 */
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElroTra.Mobile.Services
{
    public class TagListsService : BaseService
    {
        /// <summary>
        /// Shared by all callers. While a fetch is running, a second GetRemoteAsync call returns
        /// null instead of starting another.
        /// </summary>
        private static bool _isGettingRemote = false;

        public static async Task AddTagsToTagList(TagList tagList, List<string> tags)
        {
            // This is a deferred query over TagsList, so each Contains check also sees tags added
            // earlier in the loop. A tag repeated in tags is therefore added only once.
            var existingTags = tagList.TagsList.Select(t => t.TagValue);
            foreach (var tag in tags)
            {
                if (!existingTags.Contains(tag)) tagList.TagsList.Add(new TagListTag(tagList.Id, tag));
            }
            await TagListsService.SaveAsync(tagList).ConfigureAwait(false);
        }

        public static async Task<bool> DeleteAsync(TagList tagList)
        {
            var deleteResult = await PostRemoteAsync<NoResult>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/taglists/delete_v3"), tagList.ConvertToProxy()).ConfigureAwait(false);
            // On a null reply, false is returned and the local copy is left in place.
            if (deleteResult == null) return false;
            await TagListsService.DeleteLocalAsync(tagList).ConfigureAwait(false);
            return true;
        }

        public static async Task DeleteLocalAsync(TagList tagList)
        {
            await DataStore.DeleteObject<TagList>(tagList);
        }

        public static async Task<List<TagList>> GetLocalAsync()
        {
            return await DataStore.GetObjects<TagList>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId));
        }

        public static int GetMaxAllowed(User user)
        {
            return user.HasUnlimitedAccess ? int.MaxValue : 3;
        }

        public static async Task<List<TagList>> GetRemoteAsync()
        {
            if (_isGettingRemote) return null;
            try
            {
                _isGettingRemote = true;
                var latest = (await DataStore.GetObjects<TagList>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId))).OrderByDescending(n => n.DateModified).FirstOrDefault();
                // With nothing stored locally, latest is null and the literal text "null" is sent
                // as the date.
                var modifiedSince = latest?.DateModified.ConvertToModifiedSinceUrlParameter() ?? "null";
                var result = await GetRemoteAsync<List<TagListProxy_v2>>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/taglists/getall_v3?modifiedSince=" + modifiedSince)).ConfigureAwait(false);
                if (result == null) return null;
                var tagLists = result.Select(p => new TagList(p)).ToList();
                await DataStore.InsertObjects<TagList>(tagLists);
                // Returns only what the server sent, not the merged local set.
                return tagLists;
            }
            finally
            {
                // Cleared in finally so that an exception or early return does not block later
                // fetches.
                _isGettingRemote = false;
            }
        }

        public static async Task<bool> SaveAsync(TagList tagList)
        {
            var saveResult = await PostRemoteAsync<TagListProxy_v2>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/taglists/save_v3"), tagList.ConvertToProxy()).ConfigureAwait(false);
            if (saveResult == null) return false;
            // The server's reply is applied to tagList before the local insert, so the stored copy
            // carries the server's values.
            tagList.UpdateFromProxy(saveResult);
            await DataStore.InsertObject<TagList>(tagList);
            return true;
        }
    }
}
