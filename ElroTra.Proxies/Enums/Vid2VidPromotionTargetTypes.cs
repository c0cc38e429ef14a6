/*
 * Which videos a promotion targets; SpecificVideos is the zero default.
 */
namespace ElroTra.Proxies.Enums {
    public enum Vid2VidPromotionTargetTypes {
        SpecificVideos = 0,
        Playlists = 1,
        AllVideos = 2
    }
}
