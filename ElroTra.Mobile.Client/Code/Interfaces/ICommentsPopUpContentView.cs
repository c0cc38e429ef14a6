namespace ElroTra.Mobile.Client.Code.Interfaces
{
    /// <summary>
    /// Comments popup content that stores its choices when the popup is closed.
    /// </summary>
    public interface ICommentsPopUpContentView
    {
        void SaveChanges();
    }
}
