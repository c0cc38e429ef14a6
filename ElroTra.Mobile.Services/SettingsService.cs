/*
 * Creates and reads the locally stored per-channel Setting object. CreateSettingsForChannel writes
 * a new record with fixed defaults, and GetLocalAsync reads back whatever is stored under the key
 * for BaseModel.DataStoreChannelId.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Models;

namespace ElroTra.Mobile.Services
{
    public class SettingsService : BaseService
    {
        /// <summary>
        /// Each call makes a new Setting with a fresh Id and the defaults below, stores it and
        /// returns the same instance to the caller.
        /// </summary>
        public static async Task<Setting> CreateSettingsForChannel(Guid channelId)
        {
            var settings = new Setting
            {
                Id = Guid.NewGuid(),
                ChannelId = channelId,
                Comments_AutoIncludeChannelInReply = false,
                Comments_HideCommentsIRepliedTo = false,
                Comments_ShowHiddenComments = false,
                Milestones_ShowSubscribers = true,
                Milestones_ShowUploads = true,
                Milestones_ShowViews = true,
                News_ShowTheVideoInk = false,
                News_ShowTubeFilter = true,
                News_ShowElroTraBlog = true,
                News_ShowTubularInsights = true,
                News_ShowWeAreTheUnicorns = true,
                News_ShowYouTubeCreatorsBlog = true,
                Videos_ShowPrivate = true,
                Videos_ShowPublic = true,
                Videos_ShowUnlisted = true,
                TopicsListFilterOption = ElroTra.Proxies.Enums.VideoTopicsFilterOptions.AllTopics,
                TopicsListSortOption = ElroTra.Proxies.Enums.VideoTopicsSortOptions.Alphabetical,
            };

            // Storage finishes before the object is returned, so a GetLocalAsync that runs
            // afterwards can find it.
            await DataStore.InsertObject<Setting>(settings);

            return settings;
        }

        public static async Task<Setting> GetLocalAsync()
        {
            // The key comes from BaseModel.DataStoreChannelId, not from a parameter, so the
            // settings read are those of the current channel.
            var settings = await DataStore.GetObjects<Setting>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreChannelId));

            // Returns null when nothing is stored under that key; otherwise the first stored
            // object.
            return settings.FirstOrDefault();
        }

    }
}
