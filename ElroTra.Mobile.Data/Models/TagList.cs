using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A named list of tags kept for a channel.
    /// </summary>
    public class TagList : BaseModel
    {
        private string _name;

        public string Name
        {
            get => _name;
            set => SetField(ref _name, value);
        }

        public string ChannelYouTubeId { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime DateModified { get; set; }

        public ObservableCollection<TagListTag> TagsList { get; set; } = new ObservableCollection<TagListTag>();

        public TagList()
        { }

        public TagList(TagListProxy_v2 fromProxy)
        {
            UpdateFromProxy(fromProxy);
        }

        /// <summary>
        /// Only each tag's text is sent.
        /// </summary>
        public TagListProxy_v2 ConvertToProxy()
        {
            return new TagListProxy_v2
            {
                Id = Id,
                YouTubeChannelId = ChannelYouTubeId,
                Name = Name,
                Tags = TagsList.Select(t => t.TagValue).ToList(),
                IsDeleted = IsDeleted,
                DateCreated = DateCreated,
                DateModified = DateModified
            };
        }

        public void UpdateFromProxy(TagListProxy_v2 fromProxy)
        {
            Id = fromProxy.Id;
            ChannelYouTubeId = fromProxy.YouTubeChannelId;
            Name = fromProxy.Name;
            // Id is assigned first because each tag is built with the list's Id. Null Tags gives
            // an empty list. The collection is replaced, so anything holding the old one keeps the
            // old tags.
            TagsList = new ObservableCollection<TagListTag>((fromProxy.Tags ?? Enumerable.Empty<string>()).Select(t => new TagListTag(Id, t)));
            IsDeleted = fromProxy.IsDeleted;
            DateCreated = fromProxy.DateCreated;
            DateModified = fromProxy.DateModified;
        }
    }
}
