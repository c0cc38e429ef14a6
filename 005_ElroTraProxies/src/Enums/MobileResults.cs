namespace ElroTra.Proxies.Enums
{
    /// <summary>
    /// GetMessageText has its own wording only for AccessDenied and OAuthTokenRefreshRequired.
    /// </summary>
    public enum MobileResultMessageCodes
    {
        Unknown = 0,
        AccessDenied = 1,
        OAuthTokenRefreshRequired = 2
    }

    public enum MobileResultMessageTypes
    {
        Success = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
