/*
 * Data contract for one YouTube video: its text, URL, thumbnail, tags, publish date, privacy, and
 * long-typed view, like, dislike and comment counts. Id and ChannelId are strings, unlike the Guid
 * ids of the other proxies. BestPracticeEmailReport carries one of these as its Video.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class YouTubeVideoProxy
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ChannelId { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string Thumbnail { get; set; }

        [DataMember]
        public List<string> Tags { get; set; }

        [DataMember]
        public DateTime DatePublished { get; set; }

        [DataMember]
        public VideoPrivacyProxyTypes Privacy { get; set; }

        [DataMember]
        public long Views { get; set; }

        [DataMember]
        public long Likes { get; set; }

        [DataMember]
        public long Dislikes { get; set; }

        [DataMember]
        public long CommentCount { get; set; }
    }
}
