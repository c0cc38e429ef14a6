/*
 * Turns raw video counts into display text and colors for engagement, like ratio and share of
 * channel views, and counts how many tags appear in a piece of text. Each method is a standalone
 * calculation with no shared state. The like-ratio color and the like-ratio text use the same 85
 * and 70 percent cut-offs.
 */
using ElroTra.Proxies.Mobile;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ElroTra.Mobile.Services
{
    public class VideolyticsService : BaseService
    {
        public static string GetEngagementRateString(long views, long likes, long comments)
        {
            if ((likes + comments) > 0)
            {
                // Example: 1000 views with 6 likes and 1 comment gives 142.857…, which is shown as
                // "142.9". Whole results drop the decimal.
                var viewsPerInteraction = 1.0 * views / (likes + comments);
                return "About 1 Comment or Like per " + viewsPerInteraction.ToString("0.#") + " Views";
            }
            return "No Comments or Likes";
        }

        public static Color GetEngagementRateColor(long views, long likes, long comments)
        {
            if ((likes + comments) > 0)
            {
                // Example: 40 interactions on 1000 views is 0.04, which is above 0.035 and below
                // 0.065, so the color is orange. Exactly 0.035 gives red.
                var interactionsPerView = (likes + comments) / (1.0 * views);
                if (interactionsPerView >= 0.065)
                {
                    return Color.Green;
                }
                else if (interactionsPerView > 0.035)
                {
                    return Color.Orange;
                }
                else
                {
                    return Color.Red;
                }
            }
            else
            {
                return Color.Gray;
            }
        }

        public static Color GetLikePercentColor(long likes, long dislikes)
        {
            // Zero likes gives gray even when there are dislikes. This also keeps the division
            // below from being zero over zero.
            if (likes == 0) return Color.Gray;
            // Rounded to a whole percent. For example, 17 likes and 3 dislikes give 85, which is
            // green.
            var likePercent = Convert.ToInt32(100.0 * ((1.0 * likes) / (likes + dislikes)));
            if (likePercent >= 85)
            {
                return Color.Green;
            }
            else if (likePercent >= 70 || ((likes + dislikes) == 0))
            {
                return Color.Orange;
            }
            else
            {
                return Color.Red;
            }
        }

        public static string GetLikeRatioString(long likes, long dislikes)
        {
            if ((likes + dislikes) > 0)
            {
                // Unlike in the color method, zero likes with some dislikes gets here as 0 percent
                // and reads as high dislikes.
                var likePercent = Convert.ToInt32(100.0 * ((1.0 * likes) / (likes + dislikes)));
                if (likePercent >= 85)
                {
                    return "Liked much more than Disliked";
                }
                else if (likePercent >= 70 || ((likes + dislikes) == 0))
                {
                    return "Liked a little more than Disliked";
                }
                else
                {
                    return "Dislikes high compared to Likes";
                }
            }
            else
            {
                return "No Likes or Dislikes";
            }
        }

        public static string GetPercentOfChannelViews(long channelViews, long videoViews)
        {
            // The P1 format multiplies by 100 and keeps one decimal, so 250 of 10,000 views shows
            // as 2.5 percent, with the symbol placed by the current culture. Zero channel views
            // gives zero.
            return String.Format("{0:P1}", channelViews > 0 ? (1.0m * videoViews) / (1.0m * channelViews) : 0.0m);
        }

        public static decimal GetViewsPerComment(long views, long comments)
        {
            if (comments == 0) return 0.0m;
            // Views per comment, rounded to a whole number. For example, 1000 views and 3 comments
            // give 333.
            return Convert.ToInt32(views / (1.0m * comments));
        }

        public static int GetTagsInTextCount(string text, List<string> tags)
        {
            var result = 0;
            text = (text ?? "").ToLower();
            tags = tags ?? new List<string>();
            // Each tag counts at most once, however often it appears.
            foreach (var tag in tags)
            {
                var tagText = tag.Trim().ToLower();
                // A tag matches if it starts or ends the text, if a space comes before it and a
                // space or listed punctuation comes after it, or if it sits inside a matching pair
                // of brackets. The start and end checks are plain prefix and suffix tests.
                if (text.StartsWith(tagText) || text.EndsWith(tagText) || 
                    text.IndexOf(" " + tagText + " ") >= 0 || text.IndexOf(" " + tagText + ".") >= 0 || 
                    text.IndexOf(" " + tagText + ",") >= 0 || text.IndexOf(" " + tagText + "|") >= 0 ||
                    text.IndexOf("(" + tagText + ")") >= 0 || text.IndexOf(" " + tagText + ")") >= 0 ||
                    text.IndexOf(" " + tagText + "!") >= 0 || text.IndexOf("[" + tagText + "]") >= 0 ||
                    text.IndexOf(" " + tagText + "]") >= 0 || text.IndexOf("{" + tagText + "}") >= 0 ||
                    text.IndexOf(" " + tagText + "}") >= 0 || text.IndexOf(" " + tagText + "'") >= 0 || 
                    text.IndexOf(" " + tagText + "\"") >= 0 || text.IndexOf(" " + tagText + ":") >= 0 ||
                    text.IndexOf(" " + tagText + "?") >= 0 || text.IndexOf(" " + tagText + "-") >= 0)
                {
                    result++;
                }
            }
            return result;
        }
    }
}
