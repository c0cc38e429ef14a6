using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Milestones are keyed by the Guid of the channel's YouTube id, as Milestone(proxy) sets it.
    /// </summary>
    public class MilestonesService : BaseService
    {
        public static async Task<List<Milestone>> GetLocalAsync(Channel channel)
        {
            var milestones = await DataStore.GetObjects<Milestone>(BaseModel.BuildDataStoreKey(channel.YouTubeId.ConvertToGuid().ToString())).ConfigureAwait(false);
            milestones.ForEach(m => m.Channel = channel);
            return milestones;
        }

        /// <summary>
        /// The server's list replaces the stored one: an upcoming milestone gets a new Id as its
        /// ToGoValue changes, so stored ones the server no longer returns are removed.
        /// </summary>
        public static async Task<GetRemoteResult<Milestone>> GetRemoteAsync(Channel channel)
        {
            var remote = await GetRemoteAsync<List<ChannelMilestoneProxy>>(ApplicationSettings.GetFullUrl("/mobileapi/youtubechannels/GetMilestones_v2?id=" + channel.YouTubeId)).ConfigureAwait(false);
            if (remote == null)
                return null;

            var localMilestones = await GetLocalAsync(channel).ConfigureAwait(false);
            var milestones = remote.Select(p => new Milestone(p) { Channel = channel }).ToList();
            await DataStore.DeleteObjects(localMilestones.Where(l => !milestones.Any(m => m.Id == l.Id)).ToList());
            await DataStore.InsertObjects(milestones);

            return new GetRemoteResult<Milestone>
            {
                Items = milestones,
                NewItems = milestones.Where(m => !localMilestones.Any(l => l.Id == m.Id)).ToList()
            };
        }

        /// <summary>
        /// Fetches the certificate image once so it exists before it is shown or shared.
        /// </summary>
        public static async Task PreLoadMilestoneUrlAsync(Milestone milestone)
        {
            try
            {
                await GetRemoteBytesAsync(milestone.CertificateUrl).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                MobileErrorsService.LogError(nameof(MilestonesService), nameof(PreLoadMilestoneUrlAsync), ex.ToString());
            }
        }
    }
}
