using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class TwitterTweetProxy
    {
        /// <summary>
        /// Only this constructor fills the lists; DataContractSerializer skips it, so Images or
        /// Videos can be null after deserialization.
        /// </summary>
        public TwitterTweetProxy()
        {
            Images = new List<string>();
            Videos = new List<string>();
        }

        /// <summary>
        /// The tweet id of the tweet being returned
        /// </summary>
		[DataMember]
        public string Id { get; set; }

        /// <summary>
        /// The direct link to the tweet
        /// </summary>
		[DataMember]
        public string Url { get; set; }

        /// <summary>
        /// If the current authenticated user has favorited the tweet
        /// </summary>
		[DataMember]
        public bool IsFavorited { get; set; }

        /// <summary>
        /// If the tweet has been retweeted by the authenticated user
        /// </summary>
		[DataMember]
        public bool IsRetweeted { get; set; }

        /// <summary>
        /// The number of times the status has been retweeted
        /// </summary>
		[DataMember]
        public long RetweetCount { get; set; }

        /// <summary>
        /// The text of the tweet
        /// </summary>
        [DataMember]
        public string Text { get; set; }

        /// <summary>
        /// The text of the tweet as html
        /// </summary>
        [DataMember]
        public string TextAsHtml { get; set; }

        /// <summary>
        /// The handle (in @foo format) of the author of the tweet
        /// </summary>
		[DataMember]
        public string AuthorHandle { get; set; }

        /// <summary>
        /// The name of the author of the tweet
        /// </summary>
		[DataMember]
        public string AuthorName { get; set; }

        /// <summary>
        /// The twitter id of the author of the tweet
        /// </summary>
		[DataMember]
        public long AuthorId { get; set; }

        /// <summary>
        /// The number of followers the tweet's author has
        /// </summary>
		[DataMember]
        public int AuthorFollowersCount { get; set; }

        /// <summary>
        /// The url of the author's profile image
        /// </summary>
		[DataMember]
        public string AuthorProfileImageUrl { get; set; }

        /// <summary>
        /// The date the tweet was sent
        /// </summary>
		[DataMember]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// How many people favorited the tweet
        /// </summary>
		[DataMember]
        public long FavoritedCount { get; set; }

        /// <summary>
        /// The tweet id of the tweet if the tweet is a reply. null if not a reply
        /// </summary>
		[DataMember]
        public long? InReplyToStatusId { get; set; }

        /// <summary>
        /// The screen name of the tweet author if the tweet is a reply. null if not a reply
        /// </summary>
		[DataMember]
        public string InReplyToScreenName { get; set; }

        /// <summary>
        /// The twitter id the tweet author if the tweet is a reply. null if not a reply
        /// </summary>
		[DataMember]
        public long? InReplyToUserId { get; set; }

		[DataMember]
        public bool IsUnRead { get; set; }

        /// <summary>
        /// Images contained in the tweet
        /// </summary>
		[DataMember]
        public List<string> Images { get; set; }

        /// <summary>
        /// Videos contained in the tweet
        /// </summary>
		[DataMember]
        public List<string> Videos { get; set; }

        /// <summary>
        /// The date the tweet was sent as a short friendly string
        /// </summary>
        [DataMember]
        public string CreatedDateFriendly
        {
            // Recomputed against DateTime.UtcNow on each read, so CreatedDate should be UTC and
            // the text changes over time. Under a day gives s, m or h; then d, w, m for months,
            // and y. Minutes and months share the "m" suffix.
            get
            {
                // Convert.ToInt64 rounds to nearest, halves to even, so 13 hours (0.54 days)
                // counts as 1 day and shows "1d", not hours.
                var days = Convert.ToInt64(DateTime.UtcNow.Subtract(this.CreatedDate).TotalDays);

                if (days < 1)
                {
                    var minutes = Convert.ToInt32(DateTime.UtcNow.Subtract(this.CreatedDate).TotalMinutes);

                    // A CreatedDate in the future gives a negative age and ends here, e.g. "-5s".
                    if (minutes < 1)
                    {
                        var seconds = Convert.ToInt32(DateTime.UtcNow.Subtract(this.CreatedDate).TotalSeconds);
                        return seconds.ToString() + "s";
                    }
                    else if (minutes < 60)
                    {
                        return minutes.ToString() + "m";
                    }

                    // Reached from 60 minutes up to half a day; 59.6 minutes rounds to 60 and
                    // shows "1h".
                    return Convert.ToInt32(DateTime.UtcNow.Subtract(this.CreatedDate).TotalHours).ToString() + "h";
                }
                else if (days < 7)
                {
                    return days.ToString() + "d";
                }
                else if (days < 30)
                {
                    // Days 7 to 29 give 1w to 4w; 29 / 7 = 4.14 rounds to 4.
                    return Convert.ToInt32(days / 7.0).ToString() + "w";
                }
                else if (days < 365)
                {
                    // Days 30 to 364 give 1m to 12m; 364 / 30 = 12.13 rounds to 12.
                    return Convert.ToInt32(days / 30.0).ToString() + "m";
                }

                // 365 days and up; 547 / 365 = 1.499 gives "1y", while 548 gives "2y".
                return Convert.ToInt32(days / 365.0).ToString() + "y";
            }
        }
    }
}
