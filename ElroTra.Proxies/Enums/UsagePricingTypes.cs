/*
 * Usage pricing modes; None is zero and so the default.
 */
namespace ElroTra.Proxies.Enums {
    public enum UsagePricingTypes {
        None = 0,
        SubscriberCountByRange = 1,
        ChannelTotalCount = 2,
        ChannelCountByRange = 3,
        FlatFee = 4,
        RangeUpToChannelCount = 5
    }
}
