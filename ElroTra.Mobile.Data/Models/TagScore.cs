using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A related or autocomplete tag shown by the tag explorer, which the user can select.
    /// </summary>
    public class TagScore : BaseModel
    {
        private bool _isSelected;

        public string Tag { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetField(ref _isSelected, value);
        }

        public TagScore()
        { }

        public TagScore(TagScoreProxy fromProxy)
        {
            Tag = fromProxy.Tag;
        }
    }
}
