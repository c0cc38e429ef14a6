/*
 * Grades a Video against publishing rules and reports each result as a BestPracticeResultsTypes
 * value. Error generally means required input is missing, Failed means the rule is not met, and
 * Success means it is. The title, description and tag checks work only on the Video object. The
 * other checks fetch a page or image through BaseService and look for a marker string or a minimum
 * size. No method keeps state between calls, so the checks can run in any order. The class also
 * posts a finished report to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;
using Xamarin.Forms;

namespace ElroTra.Mobile.Services
{
    public class BestPracticesService : BaseService
    {
        /// <summary>
        /// Title length must be between 20 and 80 characters inclusive: 19 fails, 20 and 80
        /// succeed, 81 fails. A missing video or title returns Error, not Failed.
        /// </summary>
        public static BestPracticeResultsTypes CheckTitleLength(Video video)
        {
            if (video == null || video.Title == null)
                return BestPracticeResultsTypes.Error;
            else if (video.Title.Length < 20)
                return BestPracticeResultsTypes.Failed;
            else if (video.Title.Length > 80)
                return BestPracticeResultsTypes.Failed;
            else
                return BestPracticeResultsTypes.Success;
        }

        /// <summary>
        /// Passes when at least one non-blank tag appears anywhere in the title, compared
        /// case-insensitively as a substring. For example, tag "cat" matches the title "My Cat
        /// video". An empty TagsList gives a count of 0 and returns Failed; blank tag values are
        /// skipped.
        /// </summary>
        public static BestPracticeResultsTypes CheckTitleContainsTags(Video video)
        {
            if (video == null || video.Title == null || video.TagsList == null)
                return BestPracticeResultsTypes.Error;
            else if (video.TagsList.Where(t => !String.IsNullOrWhiteSpace(t.TagValue)).Count(tag => video.Title.ToLower().Contains(tag.TagValue.ToLower())) == 0)
                return BestPracticeResultsTypes.Failed;
            else
                return BestPracticeResultsTypes.Success;
        }

        /// <summary>
        /// Needs at least two distinct tags inside the first 300 characters of the description.
        /// Tags are compared case-insensitively and de-duplicated after lowercasing. For example,
        /// tags "Cat", "cat" and "dog" reduce to "cat" and "dog"; if both occur in the first 300
        /// characters the count is 2 and the check succeeds. A tag found only after character 300
        /// is not counted.
        /// </summary>
        public static BestPracticeResultsTypes CheckDescriptionContainsTags(Video video)
        {
            if (video == null || video.Description == null || video.TagsList == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                int count = 0;
                foreach (var tag in video.TagsList.Where(t => !String.IsNullOrWhiteSpace(t.TagValue)).Select(t => t.TagValue.ToLower()).Distinct())
                {
                    //If more than 300 chars keep first 300
                    var desc = video.Description.Length > 300 ? video.Description.Substring(0, 300) : video.Description;

                    if (desc.ToLower().Contains(tag))
                        count++;
                }

                if (count < 2)
                    return BestPracticeResultsTypes.Failed;
                else
                    return BestPracticeResultsTypes.Success;
            }
        }

        /// <summary>
        /// Only the 300 threshold is applied here: a TagsLength of 299 fails and 300 succeeds. Only
        /// a null video yields Error.
        /// </summary>
        public static BestPracticeResultsTypes CheckTagsLength(Video video)
        {
            if (video == null)
                return BestPracticeResultsTypes.Error;
            else if (video.TagsLength < 300)
                return BestPracticeResultsTypes.Failed;
            else
                return BestPracticeResultsTypes.Success;
        }

        public static string ConvertUnicodeChars(string value)
        {
            return Regex.Replace(value, @"\\u(?<Value>[a-fA-F0-9]{4})", m =>
            {
                return ((char)int.Parse(m.Groups["Value"].Value, System.Globalization.NumberStyles.HexNumber)).ToString();
            });
        }

        /// <summary>
        /// Fetches the watch page with the shared User-Agent and cookies and succeeds only if the
        /// page text contains "captionTracks". A null page and any exception both map to Failed
        /// rather than Error.
        /// </summary>
        public static async Task<BestPracticeResultsTypes> CheckForCaptionsAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                string url = $"https://www.youtube.com/watch?v={video.YouTubeId}";
                try
                {
                    string result = await BaseService.GetRemoteAsync<string>(url, null, new Dictionary<string, string> { { "User-Agent", BaseService.UserAgentHeaderValue } }, BaseService.DefaultAddCookies()).ConfigureAwait(continueOnCapturedContext: false);
                    if (result == null || !result.Contains("captionTracks"))
                        return BestPracticeResultsTypes.Failed;
                    else
                        return BestPracticeResultsTypes.Success;
                }
                catch
                {
                    return BestPracticeResultsTypes.Failed;
                }
            }
        }

        public static async Task<BestPracticeResultsTypes> CheckVideoInPlaylistAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                // A null playlist result is treated as Error, while an empty collection means the
                // video is in no playlist and returns Failed.
                var result = await PlaylistsService.GetPlaylistsForVideoRemoteAsync(video.YouTubeId).ConfigureAwait(continueOnCapturedContext: false);
                if (result == null)
                    return BestPracticeResultsTypes.Error;
                else if (!result.Any())
                    return BestPracticeResultsTypes.Failed;
                else
                    return BestPracticeResultsTypes.Success;
            }
        }

        public static async Task<BestPracticeResultsTypes> CheckPostedOnTwitterAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                // Searches for either the long or the short link form of the video in one query.
                // The query is URL-encoded before being appended.
                string searchString = $"\"https://www.youtube.com/watch?v={video.YouTubeId}\" OR \"https://youtu.be/{video.YouTubeId}\"";
                string url = "";
                // Android uses the www host and every other platform uses the mobile host. The
                // page counts as showing a post only if it contains "tweet-container".
                if (Device.RuntimePlatform == Device.Android)
                    url = $"https://www.twitter.com/search?f=tweets&q=" + WebUtility.UrlEncode(searchString);
                else //iOS
                    url = $"https://mobile.twitter.com/search?f=tweets&q=" + WebUtility.UrlEncode(searchString);
                string result = await BaseService.GetRemoteAsync<string>(url).ConfigureAwait(continueOnCapturedContext: false);
                if (result == null)
                    return BestPracticeResultsTypes.Error;
                else if (!result.Contains("tweet-container"))
                    return BestPracticeResultsTypes.Failed;
                else
                    return BestPracticeResultsTypes.Success;
            }
        }

        public static async Task<BestPracticeResultsTypes> CheckFacebookLikesAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                // The response HTML is logged in full at debug level before the null check, so a
                // null response is logged too.
                string html = await BaseService.GetRemoteAsync<string>($"https://www.facebook.com/v2.7/plugins/like.php?action=like&domain=www.youtube.com&href=https://www.youtube.com/watch?v={video.YouTubeId}").ConfigureAwait(continueOnCapturedContext: false);
                MobileErrorsService.LogDebug(nameof(BestPracticesService), nameof(CheckFacebookLikesAsync), $"HTML: {html}");

                if (html == null)
                    return BestPracticeResultsTypes.Error;

                //Checks for facebook likes
                string regex = @"\d* people like this.";
                // The pattern \d* allows zero digits, and the final dot matches any character. As
                // a result, "people like this" without a number also counts. The first match
                // returns Success; with no match the loop ends and the method returns Failed.
                foreach (Match match in Regex.Matches(html, regex))
                {
                    return BestPracticeResultsTypes.Success;
                }

                return BestPracticeResultsTypes.Failed;
            }
        }

        public static async Task<BestPracticeResultsTypes> CheckForCardsAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                string url = $"https://www.youtube.com/watch?v={video.YouTubeId}";
                try
                {
                    // Same fetch as the captions check. The marker here is
                    // "cardCollectionRenderer", and both a null page and an exception give Failed.
                    string result = await BaseService.GetRemoteAsync<string>(url, null, new Dictionary<string, string> { { "User-Agent", BaseService.UserAgentHeaderValue } }, BaseService.DefaultAddCookies()).ConfigureAwait(continueOnCapturedContext: false);
                    if (result == null || !result.Contains("cardCollectionRenderer"))
                        return BestPracticeResultsTypes.Failed;
                    else
                        return BestPracticeResultsTypes.Success;
                }
                catch
                {
                    return BestPracticeResultsTypes.Failed;
                }
            }
        }

        public static async Task<BestPracticeResultsTypes> CheckForEndScreensAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                string url = $"https://www.youtube.com/watch?v={video.YouTubeId}";
                var html = "";
                // Unlike the captions and cards checks, this fetch is not wrapped in try/catch. A
                // null page, or one without "endscreenElementRenderer", returns Failed.
                using (Task<string> htmlTask = BaseService.GetRemoteAsync<string>(url, null, new Dictionary<string, string> { { "User-Agent", BaseService.UserAgentHeaderValue } }, BaseService.DefaultAddCookies()))
                    html = await htmlTask.ConfigureAwait(continueOnCapturedContext: false);

                if (html == null || !html.Contains("endscreenElementRenderer"))
                    return BestPracticeResultsTypes.Failed;
                else
                    return BestPracticeResultsTypes.Success;
            }
        }

        public static async Task<BestPracticeResultsTypes> CheckHighResolutionThumbnailAsync(Video video)
        {
            if (video == null || video.YouTubeId == null)
                return BestPracticeResultsTypes.Error;
            else
            {
                string url = $"https://i.ytimg.com/vi/{video.YouTubeId}/maxresdefault.jpg";

                byte[] imageBytes = null;
                try
                {
                    // Any exception leaves imageBytes null, which is then graded as Failed.
                    imageBytes = await BaseService.GetRemoteBytesAsync(url).ConfigureAwait(continueOnCapturedContext: false);
                }
                // Will execute if HD thumbnail does not exist
                catch { }

                // A response shorter than 5000 bytes is not counted as a high-resolution
                // thumbnail. For example, 4,999 bytes fails and 5,000 succeeds.
                if (imageBytes == null || imageBytes.Length < 5000)
                    return BestPracticeResultsTypes.Failed;
                else
                    return BestPracticeResultsTypes.Success;
            }
        }

        public static async Task<BestPracticeEmailReport> SendBestPracticeEmailAsync(BestPracticeEmailReport report)
        {
            // Returns whatever PostRemoteAsync deserializes from the server's reply to the posted
            // report.
            return await PostRemoteAsync<BestPracticeEmailReport>(ApplicationSettings.GetFullUrl($"/mobileapi/bestpractices/SendEmailReport_v2"), report).ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
