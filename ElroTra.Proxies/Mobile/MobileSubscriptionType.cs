/*
 * Data contract describing a purchasable mobile subscription product. Price is a double here,
 * unlike the decimal Price on MobileSubscriptionProxy.
 */
using System;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class MobileSubscriptionType
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string ProductId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public double Price { get; set; }

        /// <summary>
        /// An Int16, so the longest length it can hold is 32767 days.
        /// </summary>
        [DataMember]
        public Int16 SubscriptionLengthDays { get; set; }

        [DataMember]
        public BillingCycleTypes BillingCycle { get; set; }
    }
}
