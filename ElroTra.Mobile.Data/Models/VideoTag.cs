using System;
using ElroTra.Mobile.Data.Helpers;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A tag on a video.
    /// </summary>
    public class VideoTag : Tag
    {
        private bool _isSelected;

        public Guid VideoId { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetField(ref _isSelected, value);
        }

        public VideoTag()
        { }

        public VideoTag(Guid videoId, string tagValue, int tagRank)
        {
            Id = GenerateId(videoId, tagValue);
            VideoId = videoId;
            TagValue = tagValue;
            TagRank = tagRank;
        }

        /// <summary>
        /// The same video and tag text always give the same Id.
        /// </summary>
        public static Guid GenerateId(Guid videoId, string tagValue)
        {
            return (videoId.ToString() + tagValue).ConvertToGuid();
        }
    }
}
