/*
 * Data contract for one channel milestone as the server returns it.
 * MilestonesService.GetRemoteAsync builds a Milestone from each one, keyed under the Guid of the
 * channel's YouTube id.
 */
using System;
using System.Runtime.Serialization;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    [DataContract]
    public class ChannelMilestoneProxy
    {
        [DataMember]
        public string ChannelId { get; set; }

        [DataMember]
        public DateTime DateAchieved { get; set; }

        [DataMember]
        public ChannelMilestoneTypes MilestoneType { get; set; }

        [DataMember]
        public long MilestoneValue { get; set; }

        [DataMember]
        public long ToGoValue { get; set; }
    }
}
