using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A video idea planned for a channel.
    /// </summary>
    public class Topic : BaseModel
    {
        private string _title;
        private string _notes;
        private bool _isComplete;

        public string Title
        {
            get => _title;
            set => SetField(ref _title, value);
        }

        public string Notes
        {
            get => _notes;
            // ContainsHtml is derived from Notes, so its change is raised too. It stays false for
            // "a < 3", because '<' must be followed by a letter or '/'.
            set => SetField(ref _notes, value, new List<string> { nameof(Notes), nameof(ContainsHtml) });
        }

        public bool IsComplete
        {
            get => _isComplete;
            set => SetField(ref _isComplete, value);
        }

        public int Priority { get; set; }

        public VideoTopicSourceTypes Source { get; set; }

        /// <summary>
        /// Not mapped to or from the proxy; the proxy carries only ChannelYouTubeId.
        /// </summary>
        public Guid ChannelId { get; set; }

        public string ChannelYouTubeId { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime DateModified { get; set; }

        /// <summary>
        /// True when the notes hold an HTML tag, e.g. "<p>".
        /// </summary>
        public bool ContainsHtml => Regex.IsMatch(Notes ?? "", "<[a-zA-Z/][^>]*>");

        public Topic()
        { }

        public Topic(VideoTopicProxy fromProxy)
        {
            UpdateFromProxy(fromProxy);
        }

        public VideoTopicProxy ConvertToProxy()
        {
            return new VideoTopicProxy
            {
                Id = Id,
                YouTubeChannelId = ChannelYouTubeId,
                Title = Title,
                Notes = Notes,
                IsComplete = IsComplete,
                Priority = Priority,
                Source = Source,
                IsDeleted = IsDeleted,
                DateCreated = DateCreated,
                DateModified = DateModified
            };
        }

        public void UpdateFromProxy(VideoTopicProxy fromProxy)
        {
            Id = fromProxy.Id;
            ChannelYouTubeId = fromProxy.YouTubeChannelId;
            Title = fromProxy.Title;
            Notes = fromProxy.Notes;
            IsComplete = fromProxy.IsComplete;
            Priority = fromProxy.Priority;
            Source = fromProxy.Source;
            IsDeleted = fromProxy.IsDeleted;
            DateCreated = fromProxy.DateCreated;
            DateModified = fromProxy.DateModified;
        }
    }
}
