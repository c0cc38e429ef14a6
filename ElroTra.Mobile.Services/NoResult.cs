namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Result type for calls whose reply carries no data; a successful call returns an instance,
    /// a failed one null.
    /// </summary>
    public class NoResult
    {
    }
}
