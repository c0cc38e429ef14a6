/*
 * Visibility values for a scheduled action; Private is zero, the default.
 */
namespace ElroTra.Proxies.Enums {
    public enum YouTubeVideoScheduledActionTypes {
        Private = 0,
        Unlisted = 1,
        Public = 2
    }
}
