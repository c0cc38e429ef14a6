/*
 * Lists Apple store environments and notification types; uppercase members make ToString yield
 * names such as INITIAL_BUY.
 */
namespace ElroTra.Proxies.Enums
{
    public enum AppleStoreEnvironments
    {
        SANDBOX,
        PROD
    }

    public enum AppleStoreNotificationTypes
    {
        INITIAL_BUY,
        CANCEL,
        RENEWAL,
        INTERACTIVE_RENEWAL,
        DID_CHANGE_RENEWAL_PREFERENCE
    }
}
