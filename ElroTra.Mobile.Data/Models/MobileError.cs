/*
 * Builds client-side error records, stores them and sends them on. GetMobileError fills a new
 * record from device and app info, the caller's context and a snapshot of the static page history.
 * AddRecentPage feeds that history as the user navigates, so a page appears only in errors created
 * after it was added. ConvertToProxy then copies the record into a MobileErrorProxy, and
 * DataStoreId gives its local storage key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Data.Models
{
    /// <summary>
    /// Represents a Mobile Error
    /// </summary>
    public class MobileError : BaseModel
    {
        #region Properties

        /// <summary>
        /// ConvertToProxy maps this to the proxy's YouTubeChannelId.
        /// </summary>
        public string ChannelYouTubeId { get; set; }

        /// <summary>
        /// GetMobileError sets this from DateTime.Now, so it holds local device time, unlike the
        /// UTC stamps in RecentPages.
        /// </summary>
        public DateTime ClientDateLogged { get; set; }

        public string ClientVersion { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// GetMobileError fills this with DeviceInfo.Name, while LocalDeviceId and LocalInstallId
        /// come from ApplicationSettings instead.
        /// </summary>
        public string DeviceId { get; set; }

        public string DeviceModel { get; set; }

        public bool DisplayedToUser { get; set; }

        public string IdForUser { get; set; }

        public string LocalInstallId { get; set; }

        public string LocalDeviceId { get; set; }

        public string Location { get; set; }

        public LogLevels LogLevel { get; set; }

        public MobilePlatforms MobilePlatform { get; set; }

        public string PlatformVersion { get; set; }

        /// <summary>
        /// GetMobileError takes this copy of the page history when it creates the error, so later
        /// AddRecentPage calls don't change it.
        /// </summary>
        public string RecentPages { get; set; }

        public Guid? ServerErrorId { get; set; }

        /// <summary>
        /// GetMobileError never sets this, so it starts false.
        /// </summary>
        public bool Uploaded { get; set; }

        /// <summary>
        /// This comes from the caller's context and stays null when the caller passes null.
        /// </summary>
        public Guid? UserId { get; set; }

        #endregion Properties

        #region Constructors

        public MobileError()
        { }

        #endregion Constructors

        #region Calculated Properties

        public override string DataStoreId
        {
            // The key is scoped by application, not by user or channel.
            get => BuildDataStoreKey(GetType().Name, DataStoreApplicationId, Id.ToString());
        }

        #endregion Calculated Properties

        #region Methods

        public static void AddRecentPage(string page)
        {
            // The UTC time and invariant culture keep the text independent of device culture. Each
            // entry looks like "MM/dd/yyyy HH:mm:ss.fff|page,". Only the ten most recent are kept.
            _recentPages.Add(DateTime.UtcNow.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture) + "|" + page + ",");
            // The list is kept oldest first, so adding an eleventh entry drops the one at index 0.
            if (_recentPages.Count > 10)
            {
                _recentPages.RemoveAt(0);
            }
        }

        /// <summary>
        /// Id and Uploaded are not copied to the proxy.
        /// </summary>
        public MobileErrorProxy ConvertToProxy()
        {
            // Fields are copied one by one, so a property added to both classes must also be added
            // here.
            return new MobileErrorProxy()
            {
                ClientDateLogged = ClientDateLogged,
                ClientVersion = ClientVersion,
                Details = Details,
                DeviceId = DeviceId,
                DeviceModel = DeviceModel,
                DisplayedToUser = DisplayedToUser,
                IdForUser = IdForUser,
                LocalInstallId = LocalInstallId,
                LocalDeviceId = LocalDeviceId,
                Location = Location,
                LogLevel = LogLevel,
                MobilePlatform = MobilePlatform,
                PlatformVersion = PlatformVersion,
                RecentPages = RecentPages,
                ServerErrorId = ServerErrorId,
                UserId = UserId,
                YouTubeChannelId = ChannelYouTubeId
            };
        }

        /// <summary>
        /// Each call gets a new Guid Id, so two errors never share a DataStoreId. Details gains a
        /// trailing newline, and a null device or install id setting is replaced by a fixed marker,
        /// so those fields are never null.
        /// </summary>
        public static MobileError GetMobileError(string details
            , string idForUser
            , LogLevels logLevel
            , Guid? contextUserId
            , string contextChannelYouTubeId
            , Guid? serverErrorId
            , bool displayedToUser
            , string location)
        {
            // RecentPages reverses the history to put the newest page first. Each entry already
            // ends in a comma and Join adds another, so pages A then B give "timeB|B,,timeA|A,".
            return new MobileError
            {
                ClientDateLogged = DateTime.Now,
                ClientVersion = AppInfo.VersionString,
                DeviceId = DeviceInfo.Name,
                DeviceModel = DeviceInfo.Idiom + "|" + DeviceInfo.Model + "|" + DeviceInfo.DeviceType + "|" + DeviceInfo.Manufacturer,
                Details = details + Environment.NewLine,
                DisplayedToUser = displayedToUser,
                IdForUser = idForUser,
                Id = Guid.NewGuid(),
                LocalDeviceId = ApplicationSettings.DeviceId ?? "?????",
                LocalInstallId = ApplicationSettings.InstallId ?? "?????",
                Location = location,
                LogLevel = logLevel,
                MobilePlatform = GetMobilePlatform(),
                PlatformVersion = DeviceInfo.VersionString,
                RecentPages = string.Join(",", _recentPages.Take(10).Reverse().ToList()),
                ServerErrorId = serverErrorId,
                UserId = contextUserId,
                ChannelYouTubeId = contextChannelYouTubeId
            };
        }

        #endregion Methods

        #region Helper Methods

        private static MobilePlatforms GetMobilePlatform()
        {
            // Any runtime other than Android and iOS is reported as Other.
            if (Device.RuntimePlatform == Device.Android)
            {
                return MobilePlatforms.Android;
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                return MobilePlatforms.iOS;
            }
            return MobilePlatforms.Other;
        }

        #endregion Helper Methods

        #region Fields

        /// <summary>
        /// This field is static, so every error created in the process shares one page history.
        /// </summary>
        private static List<string> _recentPages = new List<string>();

        #endregion Fields
    }
}
