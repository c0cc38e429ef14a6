/*
 * Handles topics the same way the tag list service handles tag lists: server first, local data
 * store second. Deletes and saves post to the server and update local storage only when the server
 * returns a non-null result. GetRemoteAsync fetches the topics modified after the newest local
 * one, then stores and returns them. Users without unlimited access may keep five topics.
 */
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElroTra.Mobile.Services
{
    public class TopicsService : BaseService
    {
        /// <summary>
        /// Guards against overlapping fetches: a call made while one is running gets null.
        /// </summary>
        private static bool _isGettingRemote = false;

        public static async Task<bool> DeleteAsync(Topic topic)
        {
            var deleteResult = await PostRemoteAsync<NoResult>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/topics/delete_v2"), topic.ConvertToProxy()).ConfigureAwait(false);
            // On a null reply, the local topic is kept and false is returned.
            if (deleteResult == null) return false;
            await TopicsService.DeleteLocalAsync(topic).ConfigureAwait(false);
            return true;
        }
        public static async Task DeleteLocalAsync(Topic topic)
        {
            await DataStore.DeleteObject<Topic>(topic);
        }

        public static async Task<List<Topic>> GetLocalAsync()
        {
            return await DataStore.GetObjects<Topic>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId));
        }
        public static int GetMaxAllowed(User user)
        {
            return user.HasUnlimitedAccess ? int.MaxValue : 5;
        }

        public static async Task<List<Topic>> GetRemoteAsync()
        {
            if (_isGettingRemote) return null;
            try
            {
                _isGettingRemote = true;
                var latest = (await DataStore.GetObjects<Topic>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId))).OrderByDescending(n => n.DateModified).FirstOrDefault();
                // The newest local DateModified becomes the modifiedSince filter. With no stored
                // topics, the literal text "null" is sent.
                var modifiedSince = latest?.DateModified.ConvertToModifiedSinceUrlParameter() ?? "null";
                var result = await GetRemoteAsync<List<VideoTopicProxy>>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/topics/getall_v3?modifiedSince=" + modifiedSince)).ConfigureAwait(false);
                if (result == null) return null;
                var topics = result.Select(p => new Topic(p)).ToList();
                await DataStore.InsertObjects<Topic>(topics);
                return topics;
            }
            finally
            {
                // Cleared in finally so that an exception or early return does not leave later
                // fetches blocked.
                _isGettingRemote = false;
            }
        }

        public static async Task<bool> SaveAsync(Topic topic)
        {
            var saveResult = await PostRemoteAsync<VideoTopicProxy>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/topics/save_v2"), topic.ConvertToProxy()).ConfigureAwait(false);
            if (saveResult == null) return false;
            // The server's reply is applied before the local insert, so the stored topic carries
            // the server's values.
            topic.UpdateFromProxy(saveResult);
            await DataStore.InsertObject<Topic>(topic);
            return true;
        }
    }
}
