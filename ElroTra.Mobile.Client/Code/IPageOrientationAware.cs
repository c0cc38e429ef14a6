using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// View models told by their BasePage when the page turns between portrait and landscape.
    /// </summary>
    public interface IPageOrientationAware
    {
        void PageOrientationUpdated(PageOrientations newOrientation);
    }
}
