/*
 * Maintains a video's tags and estimates where a video appears in YouTube search results for one
 * of its tags. AddTagsToVideo posts the tags to the app's API and stores matching VideoTag rows
 * locally only after a non-null response. GetTagRank downloads the public search page for the tag
 * and picks a parser based on the page layout. Pages with "webCommandMetadata" markers are cleaned
 * with ConvertHex and the watch links are counted in order; other pages go to GetTagRankOldMethod,
 * which counts HTML card class names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
    public class VideoTagsService : BaseService
    {
        /// <summary>
        /// Local rows are created only after the remote post returns non-null, so a failed post
        /// leaves the store untouched and the caller gets null rather than an empty list.
        /// </summary>
        public static async Task<List<VideoTag>> AddTagsToVideo(Video video, List<string> addedTags)
        {
            var toAddTag = new YouTubeVideoProxy
            {
                Id = video.YouTubeId,
                Tags = addedTags
            };

            var result = await PostRemoteAsync(ApplicationSettings.GetFullUrl("/mobileapi/youtubevideos/addtags_v2"), toAddTag, true).ConfigureAwait(false);

            if (result == null)
                return null;

            // Each new tag is tied to the local video Id, not the YouTube id, and starts with rank
            // 0 until GetTagRank fills it in.
            var videoTags = addedTags.Select(t => new VideoTag(video.Id, t, 0)).ToList();
            await DataStore.InsertObjects(videoTags);

            return videoTags;
        }

        /// <summary>
        /// Returns a 1-based position when the new page layout is parsed, a count of cards before
        /// the video when the old layout is parsed, and 0 when the page can't be fetched or the
        /// video isn't found.
        /// </summary>
        public static async Task<int> GetTagRank(string videoId, string tag)
        {
            var headers = new Dictionary<string, string>();
            headers.Add("User-Agent", UserAgentHeaderValue);

            // The tag is URL-encoded, so spaces and symbols in a tag can't break the query string;
            // a browser-like User-Agent and the default cookies are sent with the request.
            var source = await GetRemoteAsync<string>("https://www.youtube.com/results?search_query=" + WebUtility.UrlEncode(tag), null, headers, DefaultAddCookies());

            if (source == null)
            {
                MobileErrorsService.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name, $"VideoId:{videoId},Tag rank source was null.",false,"");
                return 0;
            }
            MobileErrorsService.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                     MethodBase.GetCurrentMethod().Name, $"VideoId:{videoId},Tag rank source: {source}", false, "");
            int rank = 1;
            int startIndex = 0;

            // The absence of this marker is what routes the page to the older HTML-based counter;
            // note that the old method's rank counts cards before the video.
            if (source.IndexOf("webCommandMetadata") == -1)
                return GetTagRankOldMethod(videoId, tag, source);
            else
            {
                // Dropping everything before the first marker means every later IndexOf, including
                // videoLocation, is measured in the trimmed text.
                source = source.Substring(source.IndexOf("webCommandMetadata"));
               
                // Decodes \xNN escapes first, then turns escaped slashes and escaped quotes back
                // into plain characters, so the search string below can match literally.
                source = Regex.Replace(source, @"\\x[0-9a-fA-F]{2}", ConvertHex).Replace("\\/", @"/").Replace("\\\"", "\"");
            }

            string search = "\"webCommandMetadata\":{\"url\":\"/watch?v=";

            // The trailing quote makes sure the whole id matches, so a different video whose id
            // begins with this one isn't taken for it.
            int videoLocation = source.IndexOf(search + videoId + "\"");
            if(videoLocation == -1)
            {
                //sometime search hex encode didnt replace so this is a fallback
                videoLocation = source.IndexOf(search + videoId + "\\u0026");
            }
            if (videoLocation == -1)
            {
                MobileErrorsService.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                     MethodBase.GetCurrentMethod().Name, $"VideoId:{videoId},Tag: {tag}, Source: {source}", false, "");
                return 0; // video is not in the first 20
            }


            // Walks the watch-link occurrences from the start; because videoLocation is itself one
            // of them, the loop reaches it. Example: if the video's link is the third occurrence,
            // rank goes 1 to 2 to 3 and 3 is returned.
            while (startIndex >= 0)
            {
                startIndex = source.IndexOf(search, startIndex);
                if (startIndex == videoLocation)
                    return rank;

                // Skipping past the matched text makes the next IndexOf find the following link
                // instead of the same one.
                startIndex += search.Length;
                rank++;
                
            }
            if(rank == 0)
            {
                MobileErrorsService.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                     MethodBase.GetCurrentMethod().Name + "1", $"1VideoId:{videoId},Tag: {tag},Rank: {rank.ToString()}, Source: {source}", false, "");
            }
            else
            {
                MobileErrorsService.LogDebug(MethodBase.GetCurrentMethod().DeclaringType.FullName,
                         MethodBase.GetCurrentMethod().Name + "1", $"1VideoId:{videoId},Tag: {tag},Rank: {rank.ToString()}, Source: {source}", false, "");
            }
            return rank;
        }
        /// <summary>
        /// Used as the Regex MatchEvaluator for \xNN sequences: the two hex digits after the
        /// backslash and x are parsed as a character code, so "\x41" becomes "A". A decoded quote
        /// or backslash is returned still escaped, so the later Replace of escaped quotes treats it
        /// like every other quote in the text.
        /// </summary>
        public static string ConvertHex(Match match)
        {
            try
            {
               
                char c = (char)Convert.ToInt32(match.Value.Substring(2), 16);
                switch (c)
                {
                    case '\"':
                        return "\\\"";

                    case '\\':
                        return "\\\\";
                    default:
                        return c.ToString();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            // Reached only when parsing throws; the escape sequence is then replaced with nothing.
            return String.Empty;

        }

        /// <summary>
        /// Counts result cards that start before the first occurrence of the video id. If the id
        /// isn't in the page, videoLocation is -1, no card precedes it, and the result is 0.
        /// </summary>
        private static int GetTagRankOldMethod(string videoId, string tag, string source)
        {
            int rank = 0;
            int startIndex = 0;
            int videoLocation = source.IndexOf(videoId);

            // A match at index 0 is ignored by the "> 0" tests, so the class name must appear
            // after the start of the page for this branch to run.
            if (source.IndexOf("style-scope ytd-item-section-renderer", startIndex) > 0)
            {
                while (source.IndexOf("style-scope ytd-item-section-renderer", startIndex) > 0)
                {
                    if (source.IndexOf("style-scope ytd-item-section-renderer", startIndex) < videoLocation)
                    {
                        // this is a card, but before our video. 
                        rank++;
                        // Moving 20 characters past the start of the match means the next search
                        // begins inside this class name, past its first character, so this match
                        // isn't found again.
                        startIndex = source.IndexOf("style-scope ytd-item-section-renderer", startIndex) + 20;
                    }
                    else
                    {
                        // this card is after our video...break out to save processing
                        break;
                    }
                }
                return rank;
            }

            // Used when the newer class name is absent: the same counting is done on the older
            // "yt-lockup-title" marker, advancing 20 characters past each hit.
            while (source.IndexOf("yt-lockup-title", startIndex) > 0 && source.IndexOf("yt-lockup-title", startIndex) < videoLocation)
            {
                // this is a card, but before our video. 
                rank++;
                startIndex = source.IndexOf("yt-lockup-title", startIndex) + 20;
            }
            return rank;
        }
    }
}
