/*
 * Promotion progress states; Scheduled is zero and so the default.
 */
namespace ElroTra.Proxies.Enums {
    public enum Vid2VidPromotionOperationalStatusTypes {
        Scheduled = 0,
        Processing = 1,
        Complete = 2,
        Error = 3
    }
}
