/*
 * Topic list orderings; Alphabetical is zero and so the default.
 */
namespace ElroTra.Proxies.Enums {
    public enum VideoTopicsSortOptions {
        Alphabetical = 0,
        DateCreated = 1,
        ManualOrder = 2
    }
}
