namespace ElroTra.Mobile.Client.UI
{
    /// <summary>
    /// A page that knows the navigation page it is shown in; NavigationHelper sets it on every
    /// page it hands out.
    /// </summary>
    public interface IBasePage
    {
        BaseNavigationPage BaseNavigationPage { get; set; }
    }
}
