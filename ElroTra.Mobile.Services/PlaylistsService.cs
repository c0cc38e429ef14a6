/*
 * Fetches from the server the playlists that contain a given YouTube video id, appending the id to
 * the request URL as given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
    public class PlaylistsService : BaseService
    {
        public static async Task<List<PlaylistProxy>> GetPlaylistsForVideoRemoteAsync(string videoId)
        {
            // The id goes into the query string as passed, without escaping.
            return await GetRemoteAsync<List<PlaylistProxy>>(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/GetPlaylists_v2?videoId=" + videoId)).ConfigureAwait(false);
        }
    }
}
