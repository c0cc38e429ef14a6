using System;
using System.Collections.Generic;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// The signed-in user and the licence the server gave them.
    /// </summary>
    public class User : BaseModel
    {
        private MobileLicenseTypes _mobileLicenseType;

        public Guid Token { get; set; }

        public string Email { get; set; }

        public LogLevels LogLevel { get; set; }

        public MobileLicenseTypes MobileLicenseType
        {
            get => _mobileLicenseType;
            set => SetField(ref _mobileLicenseType, value, new List<string> { nameof(MobileLicenseType), nameof(HasUnlimitedAccess), nameof(LicenseSubText) });
        }

        /// <summary>
        /// Only a paid subscription, a lifetime licence or a member perk lifts the limits;
        /// Limited and Unknown keep them.
        /// </summary>
        public bool HasUnlimitedAccess => MobileLicenseType == MobileLicenseTypes.UnlimitedSubscription
            || MobileLicenseType == MobileLicenseTypes.LifetimeLicense
            || MobileLicenseType == MobileLicenseTypes.MemberPerk;

        public string LicenseSubText => HasUnlimitedAccess ? "Unlimited access" : "Free version with limits";

        public override string DataStoreId => BuildDataStoreKey(GetType().Name, Id.ToString());

        public User()
        { }

        public User(UserProxy_v2 fromProxy)
        {
            Id = fromProxy.Id;
            Token = fromProxy.Token;
            Email = fromProxy.Email;
            LogLevel = fromProxy.LogLevel;
            MobileLicenseType = fromProxy.MobileLicenseType;
        }
    }
}
