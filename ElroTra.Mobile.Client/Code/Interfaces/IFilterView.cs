namespace ElroTra.Mobile.Client.Code.Interfaces
{
    /// <summary>
    /// Filter popup content; the list reloads only when the filter has changed.
    /// </summary>
    public interface IFilterView
    {
        bool HasChanged { get; }
    }
}
