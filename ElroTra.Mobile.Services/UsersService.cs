/*
 * Loads, fetches and stores the app's User model. LoginAsync posts the access and refresh tokens
 * to the server, records the returned id as the context user and caches the user locally.
 * GetRemoteAsync returns a fresh User without storing it, and SaveLocalAsync does the storing.
 */
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;
using System;
using System.Threading.Tasks;

namespace ElroTra.Mobile.Services
{
    public class UsersService : BaseService
    {
        public static async Task<User> GetLocalAsync(Guid userId)
        {
            return await Data.Models.DataStore.GetObject<User>(BaseModel.BuildDataStoreKey(userId.ToString()));
        }

        public static async Task<User> GetRemoteAsync(Guid userId, Guid token)
        {
            // A temporary User holding only the id and token is handed to the base request.
            var currentUser = new User { Id = userId, Token = token };
            var result = await GetRemoteAsync<UserProxy_v2>(ApplicationSettings.GetFullUrl("/mobileapi/users/getincludingyoutubechannels_v3"), currentUser).ConfigureAwait(false);
            if (result == null) return null;
            return new User(result);
        }

        public static async Task<User> LoginAsync(string accessToken, string refreshToken)
        {
            var url = ApplicationSettings.GetFullUrl("/mobileapi/users/login");
            // Sends the local standard time zone name along with the tokens.
            var user = new UserProxy_v2 { AccessToken = accessToken, RefreshToken = refreshToken, TimeZoneId = TimeZoneInfo.Local.StandardName };
            var result = await PostRemoteAsync<UserProxy_v2>(url, user).ConfigureAwait(false);
            if (result == null) return null;
            // Set before the local insert, so the context user id is already in place if storing
            // throws.
            ApplicationSettings.ContextUserId = result.Id;
            var model = new User(result);
            await Data.Models.DataStore.InsertObject<User>(model);
            return model;
        }

        public static async Task SaveLocalAsync(User user)
        {
            await Data.Models.DataStore.InsertObject<User>(user);
        }
    }
}
