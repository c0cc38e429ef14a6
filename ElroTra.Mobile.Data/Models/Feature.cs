namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// A new feature listed on the What's new page.
    /// </summary>
    public class Feature : BaseModel
    {
        public string Description { get; set; }
    }
}
