using System;
using ElroTra.Mobile.Data.Helpers;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A tag in a tag list.
    /// </summary>
    public class TagListTag : Tag
    {
        public TagListTag()
        { }

        public TagListTag(Guid tagListId, string tagValue)
        {
            Id = (tagListId.ToString() + tagValue).ConvertToGuid();
            TagValue = tagValue;
        }
    }
}
