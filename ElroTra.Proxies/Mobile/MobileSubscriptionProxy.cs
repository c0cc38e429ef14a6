/*
 * Data contract for one mobile subscription purchase. It links device, store product and order
 * details to a user and a YouTube channel. ExpirationDate is nullable, so a purchase can be stored
 * without an end date, while DateCreated always holds a value. Price here is decimal.
 */
using System;
using System.Runtime.Serialization;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class MobileSubscriptionProxy
    {
        [DataMember]
        public string DeviceId { get; set; }

        [DataMember]
        public string DeviceModel { get; set; }

        /// <summary>
        /// Null means no expiration date was recorded.
        /// </summary>
        [DataMember]
        public DateTime? ExpirationDate { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string OrderId { get; set; }

        [DataMember]
        public decimal Price { get; set; }

        [DataMember]
        public string ProductId { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string PurchaseToken { get; set; }

        [DataMember]
        public string YouTubeChannelId { get; set; }

        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public DateTime DateCreated { get; set; }
    }
}
