/*
 * Plain pair of an old and a new tag, not a data contract, and it has only the two-argument
 * constructor.
 */
namespace ElroTra.Proxies.Mobile
{
    public class TagUpdate
    {
        public string OldTag { get; set; }
        public string NewTag { get; set; }

        public TagUpdate(string oldTag, string newTag)
        {
            OldTag = oldTag;
            NewTag = newTag;
        }
    }
}
