/*
 * Builds suggested tags for a video by merging server suggestions with autocomplete results for
 * the video's own tags and for the top five server tags. Autocomplete calls for existing tags
 * start before the server call, so both run at once. Results are then filtered and, for Limited
 * licenses, cut to three; GetMaxAllowed applies the same limit of three.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using ElroTra.Mobile.Data.Configuration;

namespace ElroTra.Mobile.Services
{
    public class SuggestedTagsService : BaseService
    {
        /// <summary>
        /// Returns null only when the server suggestion call returns null; otherwise a list that
        /// may be empty.
        /// </summary>
        public static async Task<List<string>> GetRemoteAsync(Video video, MobileLicenseTypes licenseType)
        {
            var suggestedTagsUrl = ElroTra.Mobile.Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/SuggestedTags/GetSuggestedForSearch_v2?videoId=" + video.YouTubeId);

            var videoTagAutoCompleteTags = new List<string>();
            var videoTagAutocompleteTasks = new List<Task<string>>();
            // These tasks start here and run while the server suggestion request below is awaited.
            foreach (var vt in video.TagsList)
            {
                var task = TagExplorerService.GetAutoCompleteAsync(vt.TagValue);
                videoTagAutocompleteTasks.Add(task);
            }

            var videoSearchTags = await GetRemoteAsync<SuggestedTagsProxy>(suggestedTagsUrl).ConfigureAwait(false);

            if (videoSearchTags == null)
            {
                // Returns before the autocomplete tasks started above are awaited.
                return null;
            }

            var searchTagAutocompleteTags = new List<string>();
            var searchTagAutocompleteTasks = new List<Task<string>>();
            // Only the first five server tags, in server order, get an autocomplete lookup.
            foreach (var searchTag in videoSearchTags.Tags.Select(t => t.Tag).Take(5))
            {
                var task = TagExplorerService.GetAutoCompleteAsync(searchTag);
                searchTagAutocompleteTasks.Add(task);
            }

            Task<string> finishedTask;
            // Handles tasks in the order they finish, so the tags added from this list follow
            // completion order rather than the video's tag order.
            while (videoTagAutocompleteTasks.Count > 0)
            {
                //Get task and parse results
                finishedTask = await Task.WhenAny(videoTagAutocompleteTasks);
                videoTagAutocompleteTasks.Remove(finishedTask);
                // The task has already finished, so this await returns its result at once or
                // rethrows its exception.
                var tagScores = TagExplorerService.ParseAutoCompleteResult(await finishedTask);
                finishedTask.Dispose();

                videoTagAutoCompleteTags.AddRange(tagScores.Select(r => r.Tag));
            }

            while (searchTagAutocompleteTasks.Count > 0)
            {
                //Get task and parse results
                finishedTask = await Task.WhenAny(searchTagAutocompleteTasks);
                searchTagAutocompleteTasks.Remove(finishedTask);
                var tagScores = TagExplorerService.ParseAutoCompleteResult(await finishedTask);
                finishedTask.Dispose();
                searchTagAutocompleteTags.AddRange(tagScores.Select(r => r.Tag));
            }


            //Add all tags together to one list.
            var allTags = new List<string>();
            // The order in the merged list is server tags, then video-tag completions, then
            // search-tag completions; this order decides which duplicate survives and which three
            // a Limited user gets.
            allTags.AddRange(videoSearchTags.Tags.Select(t => t.Tag));
            allTags.AddRange(videoTagAutoCompleteTags);
            allTags.AddRange(searchTagAutocompleteTags);

            //fix min/max of tag related to qualifications
            for (int i = allTags.Count - 1; i >= 0; i--)
            {
                var loweredTag = (allTags[i] ?? "").ToLower();
                // Null tags were turned into "" above, so null, empty and whitespace-only tags all
                // leave here.
                if (String.IsNullOrWhiteSpace(loweredTag))
                {
                    //Remove empty tags
                    allTags.RemoveAt(i);
                }
                else if (!loweredTag.Contains(" "))
                {
                    //Remove single worded tags to stay with our MinSingleTokens qualification
                    allTags.RemoveAt(i);
                }
                else if (video.TagsList.Any(t => t.TagValue.ToLower() == loweredTag))
                {
                    //Remove duplicate tags that are already on the video
                    allTags.RemoveAt(i);
                }
                else if (allTags.Count(t => (t ?? "").ToLower() == loweredTag) > 1)
                {
                    //Remove duplicate tags already in the list
                    allTags.RemoveAt(i);
                }
            }

            // Limited users get the first three tags left after filtering; every other license
            // type gets the full list.
            if (licenseType == MobileLicenseTypes.Limited)
            {
                //just return first3 for now for free members
                return allTags.Take(3).ToList();
            }
            else
            {
                return allTags;
            }
        }

        public static int GetMaxAllowed(User user)
        {
            // Mirrors the three-tag cap in GetRemoteAsync; users with unlimited access get
            // Int32.MaxValue, which in effect means no limit.
            return user.HasUnlimitedAccess ? Int32.MaxValue : 3;
        }
    }
}
