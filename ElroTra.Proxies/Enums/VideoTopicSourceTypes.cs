/*
 * Origins of a video topic; Custom is the highest value, 3.
 */
namespace ElroTra.Proxies.Enums {
    public enum VideoTopicSourceTypes {
        RelatedVideo = 0,
        Comment = 1,
        GoogleTrends = 2,
        Custom = 3
    }
}
