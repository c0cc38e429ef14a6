/*
 * Scheduled action progress states, with the same names and numbers as the promotion states.
 */
namespace ElroTra.Proxies.Enums {
    public enum YouTubeVideoScheduledActionOperationalStatusTypes {
        Scheduled = 0,
        Processing = 1,
        Complete = 2,
        Error = 3
    }
}
