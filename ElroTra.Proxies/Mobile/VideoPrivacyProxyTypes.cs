/*
 * Enumerates three video privacy options, with explicit integer values zero through two.
 */
namespace ElroTra.Proxies.Mobile {
    public enum VideoPrivacyProxyTypes {
        Private = 0,
        Unlisted = 1,
        Public = 2,
    }
}
