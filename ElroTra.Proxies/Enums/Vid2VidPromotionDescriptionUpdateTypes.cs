/*
 * Placement of promotion text in a description; None is the zero default.
 */
namespace ElroTra.Proxies.Enums {
    public enum Vid2VidPromotionDescriptionUpdateTypes {
        None = 0,
        InsertBefore = 1,
        InsertAfter = 2
    }
}
