// Stands in for Plugin.InAppBilling's ItemType (kind of store product).
namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        Subscription
    }
}
