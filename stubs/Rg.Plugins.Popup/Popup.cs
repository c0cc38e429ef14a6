// Stands in for Rg.Plugins.Popup's Popup (platform set-up of the popup plug-in).
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// Nothing to set up: PopupNavigation needs no platform, since no renderer draws the popups.
        /// </summary>
        public static void Init(object context)
        {
        }
    }
}
