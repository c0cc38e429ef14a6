/*
 * Reads and refreshes the app-wide industry news in the DataStore. GetLocalAsync returns the
 * newest stored items. GetRemoteAsync fetches all news, stores it and reports which items were not
 * stored before.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElroTra.Mobile.Data.Configuration;
using ElroTra.Mobile.Data.Models;
using ElroTra.Proxies.Mobile;

namespace ElroTra.Mobile.Services
{
    /// <summary>
    /// Industry news is app-wide, not per channel.
    /// </summary>
    public class NewsService : BaseService
    {
        public static async Task<List<NewsItem>> GetLocalAsync(int max)
        {
            var items = await DataStore.GetObjects<NewsItem>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreApplicationId)).ConfigureAwait(false);
            // Sorting precedes Take. Example: with 30 stored items and max 10, the 10 most
            // recently published come back; a max of 0 or less gives an empty list.
            return items.OrderByDescending(n => n.DatePublished).Take(max).ToList();
        }

        public static async Task<GetRemoteResult<NewsItem>> GetRemoteAsync()
        {
            var remote = await GetRemoteAsync<List<IndustryNewsProxy>>(ApplicationSettings.GetFullUrl("/mobileapi/industrynews/getall_v2")).ConfigureAwait(false);
            if (remote == null)
                return null;

            // Read directly rather than through GetLocalAsync, which would cut the list to max. It
            // must come before InsertObjects so NewItems, matched by Id, reflects the earlier
            // state.
            var localItems = await DataStore.GetObjects<NewsItem>(BaseModel.BuildDataStoreKey(BaseModel.DataStoreApplicationId)).ConfigureAwait(false);
            var items = remote.Select(p => new NewsItem(p)).ToList();
            await DataStore.InsertObjects(items);

            return new GetRemoteResult<NewsItem>
            {
                Items = items,
                NewItems = items.Where(n => !localItems.Any(l => l.Id == n.Id)).ToList()
            };
        }
    }
}
