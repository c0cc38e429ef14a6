/*
 * Kinds of scheduled video change: Sunset is zero, GoLive is one.
 */
namespace ElroTra.Proxies.Enums {
    public enum YouTubeVideoScheduledTypes {
        Sunset = 0,
        GoLive = 1
    }
}
