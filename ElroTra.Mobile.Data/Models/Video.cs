using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Represents a YouTube video of the context channel, with its tags.
    /// </summary>
    public class Video : BaseModel
    {
        /// <summary>
        /// YouTube's limit on the characters of all tags of a video, commas and the quotes around tags with spaces included.
        /// </summary>
        public const int MaxTagsLength = 500;

        public string YouTubeId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }

        public string Thumbnail { get; set; }

        public DateTime DatePublished { get; set; }

        public DateTime? DateTagRanksRefreshed { get; set; }

        public VideoPrivacyProxyTypes Privacy { get; set; }

        public long Views { get; set; }

        /// <summary>
        /// Views gained since the copy cached before the last refresh.
        /// </summary>
        public long ViewChange { get; set; }

        public long Likes { get; set; }

        public long Dislikes { get; set; }

        public long CommentCount { get; set; }

        public ObservableCollection<VideoTag> TagsList { get; set; } = new ObservableCollection<VideoTag>();

        public string Tags => string.Join(",", TagsList.Select(t => t.TagValue));

        public int TagsLength => Tags.Length;

        public string ThumbnailOrDefault => string.IsNullOrWhiteSpace(Thumbnail) ? "https://i.ytimg.com/vi/" + YouTubeId + "/default.jpg" : Thumbnail;

        /// <summary>
        /// Likes and comments per view: 6.5% or more is green, over 3.5% orange, else red; none is gray.
        /// </summary>
        public Color EngagementRateColor
        {
            get
            {
                var rate = (Likes + CommentCount) / (1.0 * Views);
                return Likes + CommentCount == 0 ? Color.Gray : rate >= 0.065 ? Color.Green : rate > 0.035 ? Color.Orange : Color.Red;
            }
        }

        public string EngagementRateDescription => Likes + CommentCount > 0 ? "About 1 Comment or Like per " + (1.0 * Views / (Likes + CommentCount)).ToString("0.#") + " Views" : "No Comments or Likes";

        /// <summary>
        /// Rounded like percent: 85 or more is green, 70 or more orange, else red; no likes is gray.
        /// </summary>
        public Color LikePercentColor => Likes == 0 ? Color.Gray : LikePercent >= 85 ? Color.Green : LikePercent >= 70 ? Color.Orange : Color.Red;

        public string LikePercentDescription => Likes + Dislikes == 0 ? "No Likes or Dislikes" : LikePercent >= 85 ? "Liked much more than Disliked" : LikePercent >= 70 ? "Liked a little more than Disliked" : "Dislikes high compared to Likes";

        private int LikePercent => Likes + Dislikes == 0 ? 0 : Convert.ToInt32(100.0 * Likes / (Likes + Dislikes));

        public Video()
        { }

        public Video(YouTubeVideoProxy fromProxy)
        {
            // The Id comes from the YouTube id, so a refreshed copy replaces the cached one.
            Id = fromProxy.Id.ConvertToGuid();
            YouTubeId = fromProxy.Id;
            Title = fromProxy.Title;
            Description = fromProxy.Description;
            Url = fromProxy.Url;
            Thumbnail = fromProxy.Thumbnail;
            DatePublished = fromProxy.DatePublished;
            Privacy = fromProxy.Privacy;
            Views = fromProxy.Views;
            Likes = fromProxy.Likes;
            Dislikes = fromProxy.Dislikes;
            CommentCount = fromProxy.CommentCount;
            TagsList = new ObservableCollection<VideoTag>((fromProxy.Tags ?? new List<string>()).Select(t => new VideoTag(Id, t, 0)));
        }

        /// <summary>
        /// Tags already on the video are not counted twice.
        /// </summary>
        public bool CanAddTags(List<string> tags, out string reason)
        {
            var all = TagsList.Select(t => t.TagValue).Union(tags, StringComparer.OrdinalIgnoreCase);
            var length = string.Join(",", all.Select(t => t.Contains(' ') ? "\"" + t + "\"" : t)).Length;
            reason = length > MaxTagsLength ? $"YouTube allows up to {MaxTagsLength} characters of tags per video; with these tags the video would have {length}." : null;
            return reason == null;
        }

        public YouTubeVideoProxy ConvertToProxy()
        {
            return new YouTubeVideoProxy
            {
                Id = YouTubeId,
                Title = Title,
                Description = Description,
                Url = Url,
                Thumbnail = Thumbnail,
                Tags = TagsList.Select(t => t.TagValue).ToList(),
                DatePublished = DatePublished,
                Privacy = Privacy,
                Views = Views,
                Likes = Likes,
                Dislikes = Dislikes,
                CommentCount = CommentCount
            };
        }
    }
}
