/*
 * Topic list filters by completion; AllTopics is zero and so the default.
 */
namespace ElroTra.Proxies.Enums {
    public enum VideoTopicsFilterOptions {
        AllTopics = 0,
        CompletedTopics = 1,
        IncompleteTopics = 2
    }
}
