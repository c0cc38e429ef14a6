/*
 * Looks up a tag on the app's server and, at the same time, fetches autocomplete suggestions for
 * that tag from an external endpoint, then merges both into one TagExplorer. ExploreTagAsync
 * starts both requests before awaiting either. GetAutoCompleteAsync returns the raw
 * callback-wrapped text, and ParseAutoCompleteResult cuts it down to a deduplicated list of
 * lowercase suggestions. The license type decides how many scores and suggestions are kept.
 */
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ElroTra.Mobile.Services
{
    public class TagExplorerService : BaseService
    {
        public static async Task<TagExplorer> ExploreTagAsync(string tag, MobileLicenseTypes licenseType)
        {
            var resultTask = GetRemoteAsync<TagExplorerProxy>(Data.Configuration.ApplicationSettings.GetFullUrl("/mobileapi/tagexplorer/ExploreTag_v2?tag=" + WebUtility.UrlEncode(tag)));
            // Started before the first await so that both requests run at the same time.
            var autoCompleteTask = GetAutoCompleteAsync(tag);
            var result = await resultTask.ConfigureAwait(false);
            // A null server lookup makes the whole result null, whatever the suggestions would
            // have been.
            if (result == null) return null;
            var tagExplorer = new TagExplorer(result);
            var autoCompleteResult = await autoCompleteTask.ConfigureAwait(false);
            // Any license at or below Limited (free) gets only the first three scores and the first
            // three suggestions.
            if (licenseType <= MobileLicenseTypes.Limited)
            {
                tagExplorer.TagScores = new ObservableCollection<TagScore>(tagExplorer.TagScores.Take(3).ToList());
                tagExplorer.AutoCompleteTags = new ObservableCollection<TagScore>(ParseAutoCompleteResult(autoCompleteResult).Take(3));
            }
            else
            {
                tagExplorer.AutoCompleteTags = new ObservableCollection<TagScore>(ParseAutoCompleteResult(autoCompleteResult));
            }
            return tagExplorer;
        }

        public static async Task<string> GetAutoCompleteAsync(string tag)
        {
            var tagEncoded = WebUtility.UrlEncode(tag);
            var url = "https://clients1.google.com/complete/search?client=youtube&hl=en&gl=us&gs_rn=23&gs_ri=youtube&tok=" + tagEncoded + "&ds=yt&cp=15&gs_id=a&q=" + tagEncoded + "&callback=google.sbox.p50&gs_gbg=3no8d";
            // A null response becomes an empty string, which the parser turns into an empty list.
            return await GetRemoteAsync<string>(url, addCookies: DefaultAddCookies()).ConfigureAwait(false) ?? "";
        }

        public static List<TagScore> ParseAutoCompleteResult(string input)
        {
            var tags = new List<TagScoreProxy>();
            input = input ?? "";
            var jsonStart = input.IndexOf('[');
            var jsonEnd = input.IndexOf('{');
            // Only the text from the first '[' up to the first '{' is searched. If either
            // character is missing, or '{' comes first, no suggestions are returned.
            if (jsonStart < 0 || jsonEnd < jsonStart) return new List<TagScore>();
            var matches = Regex.Matches(input.Substring(jsonStart, jsonEnd - jsonStart), "\\\"(.*?)\\\"");
            foreach (Match match in matches)
            {
                // Quotes are stripped and the text is lowercased and trimmed, so "Cat " and "cat"
                // count as one suggestion.
                var tag = match.ToString().Replace("\"", "").ToLower().Trim();
                if (!tags.Any(t => t.Tag == tag)) tags.Add(new TagScoreProxy(tag));
            }
            return tags.Select(r => new TagScore(r)).ToList();
        }

        public static int GetAllowedResultsPerCategory(User user)
        {
            return user.HasUnlimitedAccess ? int.MaxValue : 3;
        }
    }
}
