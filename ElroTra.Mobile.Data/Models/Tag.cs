/*
 * Holds a tag string and its integer rank as two plain fields whose setters go through SetField.
 * It has no calculated properties and, unlike the other models, no DataStoreId override.
 */
namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Represents a Tag item
    /// </summary>
    public class Tag : BaseModel
    {
        #region Fields

        private int _tagRank;
        private string _tagValue;

        #endregion Fields

        #region Properties

        public int TagRank
        {
            get => _tagRank;
            set => SetField(ref _tagRank, value);
        }

        public string TagValue
        {
            get => _tagValue;
            set => SetField(ref _tagValue, value);
        }

        #endregion Properties

        #region Constructors

        public Tag()
        { }

        #endregion Constructors
    }
}
