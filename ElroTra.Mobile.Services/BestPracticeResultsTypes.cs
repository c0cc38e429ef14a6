namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Unknown is 0, the state of a check that has not finished.
    /// </summary>
    public enum BestPracticeResultsTypes
    {
        Unknown = 0,
        Success,
        Failed,
        Error
    }
}
