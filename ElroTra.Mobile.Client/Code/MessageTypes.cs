namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// In rising severity: a message showing is replaced only by one of the same or a higher type.
    /// </summary>
    public enum MessageTypes
    {
        Informational,
        Upgrade,
        Error
    }
}
