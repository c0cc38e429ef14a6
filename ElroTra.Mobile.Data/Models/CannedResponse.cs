/*
 * Maps a comment reply template to and from its service proxy. Only Name and Template raise change
 * notices through SetField; the other properties are plain. The channel travels in both directions
 * as its YouTube id, and ChannelId is set by neither mapping.
 */
using System;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A reply template for comments; "{N}" in Template stands for the author's name.
    /// </summary>
    public class CannedResponse : BaseModel
    {
        private string _name;
        private string _template;

        public string Name
        {
            get => _name;
            set => SetField(ref _name, value);
        }

        public string Template
        {
            get => _template;
            set => SetField(ref _template, value);
        }

        public Guid ChannelId { get; set; }

        public string ChannelYouTubeId { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime DateModified { get; set; }

        public CannedResponse()
        { }

        /// <summary>
        /// Reuses UpdateFromProxy, so building from a proxy and refreshing from one copy the same
        /// fields.
        /// </summary>
        public CannedResponse(CannedResponseProxy fromProxy)
        {
            UpdateFromProxy(fromProxy);
        }

        /// <summary>
        /// IsDeleted is sent with the proxy, while IsNew stays local.
        /// </summary>
        public CannedResponseProxy ConvertToProxy()
        {
            return new CannedResponseProxy
            {
                Id = Id,
                YouTubeChannelId = ChannelYouTubeId,
                Name = Name,
                Template = Template,
                IsDeleted = IsDeleted,
                DateCreated = DateCreated,
                DateModified = DateModified
            };
        }

        public void UpdateFromProxy(CannedResponseProxy fromProxy)
        {
            // Name and Template go through SetField, so they raise PropertyChanged only when the
            // value differs.
            Id = fromProxy.Id;
            ChannelYouTubeId = fromProxy.YouTubeChannelId;
            Name = fromProxy.Name;
            Template = fromProxy.Template;
            IsDeleted = fromProxy.IsDeleted;
            DateCreated = fromProxy.DateCreated;
            DateModified = fromProxy.DateModified;
        }
    }
}
