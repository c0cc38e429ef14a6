/*
 * Posts one user action, with its data and license type, to the server as an anonymous object. The
 * NoResult reply is discarded, so callers get no success signal.
 */
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Proxies.Enums;

namespace ElroTra.Mobile.Services
{
    public class MobileActionsService : BaseService
    {
        public static async Task SaveMobileActionAsync(MobileActionTypes actionType, string data, MobileLicenseTypes mobileLicenseType)
        {
            await PostRemoteAsync<NoResult>(ApplicationSettings.GetFullUrl("/mobileapi/mobileactions/save_v2"), new { ActionType = actionType, Data = data, MobileLicenseType = mobileLicenseType }).ConfigureAwait(false);
        }
    }
}
