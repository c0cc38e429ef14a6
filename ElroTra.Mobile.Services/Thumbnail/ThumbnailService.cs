using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;

namespace ElroTra.Mobile.Services.Thumbnail
{
    /// <summary>
    /// Thumbnail analyses of a video, authorised by the channel token passed in.
    /// </summary>
    public class ThumbnailService : BaseService
    {
        /// <summary>
        /// Null when the video has no saved analyses.
        /// </summary>
        public static async Task<List<ThumbnailHeatmapResult>> GetSavedThumbnailHeatmap(Video video, string channelToken)
        {
            var result = await GetRemoteAsync<List<ThumbnailHeatmapResult>>(ApplicationSettings.GetFullUrl("/mobileapi/thumbnails/getsaved_v2?videoId=" + video.YouTubeId), null, ChannelTokenHeader(channelToken)).ConfigureAwait(false);
            return result != null && result.Any() ? result : null;
        }

        public static async Task<ThumbnailHeatmapResult> GetThumbnailHeatmap(Video video, string channelToken, string base64Image)
        {
            return await PostRemoteAsync<ThumbnailHeatmapResult>(ApplicationSettings.GetFullUrl("/mobileapi/thumbnails/analyze_v2"), new { VideoId = video.YouTubeId, Image = base64Image }, false, ChannelTokenHeader(channelToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// Blocks until the server answers; callers run it off the main thread.
        /// </summary>
        public static bool DeleteThumbnailHeatmap(Video video, string channelToken, string heatmapId)
        {
            return PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/thumbnails/delete_v2"), new { VideoId = video.YouTubeId, Id = heatmapId }, false, ChannelTokenHeader(channelToken)).GetAwaiter().GetResult() != null;
        }

        static Dictionary<string, string> ChannelTokenHeader(string channelToken)
        {
            return new Dictionary<string, string> { { "X-ElroTra-ChannelToken", channelToken } };
        }
    }
}
