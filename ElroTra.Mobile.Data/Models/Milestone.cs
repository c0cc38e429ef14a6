/*
 * Holds one channel milestone (a subscriber, view or upload count) and turns it into display text,
 * image paths, a certificate image URL and a sharing URL that carries a computed key. The proxy
 * constructor copies the server fields and then derives Id from them. Every setter goes through
 * SetField, and each stored field's setter also passes the names of the calculated properties that
 * read it. Channel is an in-memory link left out of JSON, so only ChannelId is serialized with the
 * record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using ElroTra.Mobile.Data.Helpers;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Represents a Milestone item
    /// </summary>
    public class Milestone : BaseModel, INotifyPropertyChanged
    {
        #region Fields

        private Guid _channelId;
        private string _channelYouTubeId;
        private DateTime _dateAchieved;
        private ChannelMilestoneTypes _milestoneType;
        private long _milestoneValue;
        /// <summary>
        /// A positive value marks the milestone as not yet reached; see IsUpcomingMilestone.
        /// </summary>
        private long _toGoValue;

        private Channel _channel;

        #endregion Fields

        #region Properties

        public Guid ChannelId
        {
            get => _channelId;
            set => SetField(ref _channelId, value);
        }

        /// <summary>
        /// CertificateUrl, CalculatedKey and SharingUrl all embed the channel id, so each is raised
        /// along with it.
        /// </summary>
        public string ChannelYouTubeId
        {
            get => _channelYouTubeId;
            set => SetField(ref _channelYouTubeId
                , value
                , new List<string>() { nameof(ChannelYouTubeId), nameof(CertificateUrl), nameof(CalculatedKey), nameof(SharingUrl) });
        }

        public DateTime DateAchieved
        {
            get => _dateAchieved;
            set => SetField(ref _dateAchieved
                , value
                , new List<string>() { nameof(DateAchieved), nameof(CertificateUrl), nameof(CalculatedKey), nameof(SharingUrl), nameof(Summary) });
        }

        /// <summary>
        /// Title and ThumbnailUrl45 switch on the type, and CalculatedKey does not read it, so this
        /// list differs from the value and date lists.
        /// </summary>
        public ChannelMilestoneTypes MilestoneType
        {
            get => _milestoneType;
            set => SetField(ref _milestoneType
                , value
                , new List<string>() { nameof(MilestoneType), nameof(CertificateUrl), nameof(SharingUrl), nameof(Summary), nameof(Title), nameof(ThumbnailUrl45) });
        }

        public long MilestoneValue
        {
            get => _milestoneValue;
            set => SetField(ref _milestoneValue
                , value
                , new List<string>() { nameof(MilestoneValue), nameof(CertificateUrl), nameof(CalculatedKey), nameof(SharingUrl), nameof(Summary), nameof(Title) });
        }

        public long ToGoValue
        {
            get => _toGoValue;
            set => SetField(ref _toGoValue
                , value
                , new List<string>() { nameof(ToGoValue), nameof(IsUpcomingMilestone) });
        }

        #endregion Properties

        #region Context

        [JsonIgnore]
        public Channel Channel
        {
            get => _channel;
            set => SetField(ref _channel, value);
        }

        #endregion Context

        #region Calculated Properties

        private string CalculatedKey
        {
            // Joins a leading literal, the channel id, the day, the year, the value, a trailing
            // literal and then the month, with no separators or zero padding, so day 5 appears as
            // the single digit 5. The type is not part of the key, and the date is used as stored,
            // not converted to local time.
            get => "YOUR_KEY_PREFIX" + ChannelYouTubeId + DateAchieved.Date.Day + DateAchieved.Date.Year + MilestoneValue + "YOUR_KEY_SUFFIX" + DateAchieved.Date.Month;
        }

        public string CertificateUrl
        {
            // A new Guid is appended as a query value, so the returned text differs on every read
            // even when no field has changed.
            get => "https://s3-us-west-1.amazonaws.com/elrotra/channelmilestones/" + ChannelYouTubeId + "-" + MilestoneValue + "-" + MilestoneType.ToString() + "-" + DateAchieved.ToString("yyyy-MM-dd") + ".jpg?noCache=" + (Guid.NewGuid().ToString());
        }

        public override string DataStoreId
        {
            // The key combines type name, user id, channel id and Id, so it is scoped to both a
            // user and a channel.
            get => BuildDataStoreKey(GetType().Name, DataStoreUserId, ChannelId.ToString(), Id.ToString());
        }

        /// <summary>
        /// A ToGoValue of zero or less counts as achieved.
        /// </summary>
        public bool IsUpcomingMilestone => ToGoValue > 0;

        public string SharingUrl => "https://www.elrotra.example/Milestone?channelId=" + ChannelYouTubeId + "&milestoneValue=" + MilestoneValue + "&milestoneType=" + MilestoneType.ToString() + "&milestoneDate=" + DateAchieved.ToString("yyyy-MM-dd") + "&key=" + CalculatedKey;

        public string Summary
        {
            get
            {
                // N0 formats 1500000 as 1,500,000 under an en-US culture. ToLocalTime treats an
                // Unspecified kind as UTC, so the shown day can differ from the one in the URLs.
                // Any other type gives an empty string.
                switch (MilestoneType)
                {
                    case ChannelMilestoneTypes.Uploads:
                        return "Your channel passed the " + MilestoneValue.ToString("N0") + " Uploads Milestone on " + DateAchieved.ToLocalTime().ToString("MMM dd, yyyy");

                    case ChannelMilestoneTypes.Views:
                        return "Your channel passed the " + MilestoneValue.ToString("N0") + " Views Milestone on " + DateAchieved.ToLocalTime().ToString("MMM dd, yyyy");

                    case ChannelMilestoneTypes.Subscribers:
                        return "Your channel passed the " + MilestoneValue.ToString("N0") + " Subscribers Milestone on " + DateAchieved.ToLocalTime().ToString("MMM dd, yyyy");
                }
                return "";
            }
        }

        public string ThumbnailUrl45
        {
            get
            {
                switch (MilestoneType)
                {
                    case ChannelMilestoneTypes.Uploads:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.Milestones.Medal45.png";

                    case ChannelMilestoneTypes.Views:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.Milestones.Trophy45.png";

                    case ChannelMilestoneTypes.Subscribers:
                        return "resource://ElroTra.Mobile.Client.Resources.Images.Milestones.Star45.png";
                }
                return "";
            }
        }

        public string Title
        {
            get
            {
                switch (MilestoneType)
                {
                    case ChannelMilestoneTypes.Uploads:
                        return MilestoneValue.ToString("N0") + " Uploads Milestone";

                    case ChannelMilestoneTypes.Views:
                        return MilestoneValue.ToString("N0") + " Views Milestone";

                    case ChannelMilestoneTypes.Subscribers:
                        return MilestoneValue.ToString("N0") + " Subscribers Milestone";
                }
                return "";
            }
        }

        #endregion Calculated Properties

        #region Constructors

        public Milestone()
        { }

        public Milestone(ChannelMilestoneProxy fromChannelMilestoneProxy)
        {
            // The same proxy string feeds ChannelId through ConvertToGuid and ChannelYouTubeId
            // unchanged.
            ChannelId = fromChannelMilestoneProxy.ChannelId.ConvertToGuid();
            ChannelYouTubeId = fromChannelMilestoneProxy.ChannelId;
            DateAchieved = fromChannelMilestoneProxy.DateAchieved;
            MilestoneType = fromChannelMilestoneProxy.MilestoneType;
            MilestoneValue = fromChannelMilestoneProxy.MilestoneValue;
            ToGoValue = fromChannelMilestoneProxy.ToGoValue;
            // Id must be computed last, because it reads the fields set above and
            // IsUpcomingMilestone needs ToGoValue in place first. DateAchieved is not among its
            // inputs.
            Id = (ChannelYouTubeId + MilestoneType.ToString() + MilestoneValue.ToString() + IsUpcomingMilestone.ToString() + ToGoValue.ToString()).ConvertToGuid();
        }
        #endregion Constructors
    }
}
