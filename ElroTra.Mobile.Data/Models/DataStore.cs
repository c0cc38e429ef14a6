/*
 * Wraps an Akavache blob cache in static helpers that store, read and remove model objects under
 * each object's DataStoreId. Most reads and deletes first fetch the cache's full key list and
 * filter candidate keys against it, so absent keys never reach the cache calls. Fragment lookups
 * add a "_TypeName_" marker, so a key matches only if it contains that marker and every other
 * fragment. Init starts Akavache under an application name and can wipe and vacuum the secure
 * cache. A dump method renders every stored entry as "key|json" lines.
 */
using Akavache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace ElroTra.Mobile.Data.Models
{
    public static class DataStore
    {
        /// <summary>
        /// Assigned once when the class is initialized, which is no later than the first call to
        /// any member, Init included; it is not reread afterwards.
        /// </summary>
        static IBlobCache _cache = BlobCache.Secure;

        public static async Task DeleteObject<T>(T value) where T : BaseModel
        {
            // A null object is a no-op; otherwise deletion goes through the key overload using its
            // DataStoreId.
            if (value == null)
                return;

            await DeleteObject<T>(value.DataStoreId);
        }

        public static async Task DeleteObject<T>(string key) where T : BaseModel
        {
            // An absent key is ignored rather than passed to the cache.
            if (await KeyExists(key))
            {
                await _cache.InvalidateObject<T>(key);
            }
        }

        public static async Task DeleteObjects<T>(string keyFragment) where T : BaseModel
        {
            // These keys come from the cache itself, so no further existence check is needed
            // before invalidating them.
            var keys = await GetKeysByFragment<T>(keyFragment);

            await _cache.InvalidateObjects<T>(keys);
        }

        public static async Task DeleteObjects<T>(List<T> values) where T : BaseModel
        {
            var keys = values.Select(x => x.DataStoreId).ToList();

            // Drops ids that are not stored, and skips the cache call when none remain.
            keys = await GetValidKeys(keys);

            if (keys.Any())
            {
                await _cache.InvalidateObjects<T>(keys);
            }
        }

        public static async Task DeleteObjects<T>(List<string> keys) where T : BaseModel
        {
            // Keys are passed through unfiltered, unlike the list-of-objects overload.
            await _cache.InvalidateObjects<T>(keys);
        }

        public static void DeleteDataStore()
        {

            // Blocks the calling thread until the whole cache has been invalidated.
            _cache.InvalidateAll().Wait();

        }

        public static async Task<string> GetAllDataFormatted()
        {
            StringBuilder results = new StringBuilder();
            var allKeys = await _cache.GetAllKeys();

            // Each key is matched by a lowercase substring test in the order of this chain, and
            // the first match picks the type. The trailing underscore keeps "_tag_" from matching
            // "_taglist_" keys and "_video_" from matching "_videotag_" keys.
            foreach (var key in allKeys.OrderBy(k => k))
            {
                // Keys that match no branch are written with this placeholder.
                string jsonres = "UNKNOWN TYPE";

                if (key.ToLower().Contains("_cannedresponse_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<CannedResponse>(key));
                }
                else if (key.ToLower().Contains("_channel_"))
                {
                    var chan = await _cache.GetObject<Channel>(key);
                    // Token fields are cleared on the loaded object so they do not appear in the
                    // output; the object is not inserted back here.
                    if (chan != null)
                    {
                        chan.AccessToken = null;
                        chan.RefreshToken = null;
                        chan.Token = Guid.Empty;
                    }
                    jsonres = JsonConvert.SerializeObject(chan);
                }
                else if (key.ToLower().Contains("_comment_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<Comment>(key));
                }
                else if (key.ToLower().Contains("_milestone_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<Milestone>(key));
                }
                else if (key.ToLower().Contains("_mobileerror_"))
                {
                    var res = await _cache.GetObject<MobileError>(key);
                    // A value that fails to serialize is skipped entirely, so that key gets no
                    // line.
                    try
                    {
                        jsonres = JsonConvert.SerializeObject(res);
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (key.ToLower().Contains("_newsitem_"))
                {
                    // News items are left out of the dump.
                    continue;
                }
                else if (key.ToLower().Contains("_setting_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<Setting>(key));
                }
                else if (key.ToLower().Contains("_tag_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<Tag>(key));
                }
                else if (key.ToLower().Contains("_taglist_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<TagList>(key));
                }
                else if (key.ToLower().Contains("_topic_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<Topic>(key));
                }
                else if (key.ToLower().Contains("_user_"))
                {
                    var thisuser = await _cache.GetObject<User>(key);

                    if (thisuser != null)
                    {
                        thisuser.Token = Guid.Empty;
                    }

                    jsonres = JsonConvert.SerializeObject(thisuser);
                }
                else if (key.ToLower().Contains("_video_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<Video>(key));
                }
                else if (key.ToLower().Contains("_videotag_"))
                {
                    jsonres = JsonConvert.SerializeObject(await _cache.GetObject<VideoTag>(key));
                }

                results.AppendLine(string.Format("{0}|{1}", key, jsonres ?? ""));
            }

            return results.ToString();
        }

        /// <summary>
        /// Keeps the caller's order and any duplicates, and removes only keys the cache does not
        /// hold.
        /// </summary>
        public static async Task<List<string>> GetValidKeys(List<string> candidateKeys)
        {
            var existingKeys = await _cache.GetAllKeys();

            return candidateKeys.Where(ak => existingKeys.Contains(ak)).ToList();
        }

        static async Task<List<string>> GetKeysByFragment<T>(string keyFragment)
        {
            return await GetKeysByFragments<T>(new List<string>() { keyFragment });
        }

        static async Task<List<string>> GetKeysByFragments<T>(List<string> keyFragments)
        {
            // For example, Video gives "_Video_" as the added fragment.
            string type = typeof(T).Name;

            // Adding the type name, wrapped in "_" as in every key, limits matches to keys of that
            // type ("_Video_" does not match "_VideoTag_" keys). The name is appended to the list
            // the caller passed in.
            keyFragments.Add("_" + type + "_");

            var keys = await _cache.GetAllKeys();

            foreach (string keyFragment in keyFragments)
            {
                // Each pass narrows the set, so a key survives only if it contains every fragment.
                // The test is case-sensitive, unlike the lowercase checks in GetAllDataFormatted.
                keys = keys.Where(mk => mk.Contains(keyFragment)).ToList();
            }

            return keys.ToList();

        }

        /// <summary>
        /// Takes any type and an exact key, with no existence check and no BaseModel constraint.
        /// </summary>
        public static async Task<T> GetObjectAny<T>(string key)
        {
            return await _cache.GetObject<T>(key);
        }

        public static async Task<T> GetObject<T>(string keyFragment) where T : BaseModel
        {
            // The fragment may match several keys, and only the first result is returned; when
            // nothing matches, the result is null.
            var results = await GetObjects<T>(keyFragment);

            return results.FirstOrDefault();
        }

        public static async Task<List<T>> GetObjects<T>(string keyFragment) where T : BaseModel
        {
            var keys = await GetKeysByFragment<T>(keyFragment);
            return await GetObjects<T>(keys);
        }

        public static async Task<List<T>> GetObjects<T>(List<string> keys) where T : BaseModel
        {
            // Unknown keys are removed first, and an empty list is returned when none remain.
            keys = await GetValidKeys(keys);

            if (keys.Any())
            {
                var results = await _cache.GetObjects<T>(keys);
                return results.Values.ToList();
            }
            else
            {
                return new List<T>();
            }
        }

        public static void Init(bool refreshAllData)
        {
            // Starts Akavache under the application name before the wipe below uses the secure
            // cache.
            Akavache.Registrations.Start("ElroTra");
            if (refreshAllData)
            {
                // These calls run on BlobCache.Secure once Registrations.Start has set it up, the
                // vacuum after the invalidate has finished.
                BlobCache.Secure.InvalidateAll().Wait();
                BlobCache.Secure.Vacuum().Wait();
            }
        }

        public static async Task InsertObjectAny<T>(string key, T obj)
        {
            // Stores under the given key with no null check, unlike InsertObject.
            await _cache.InsertObject<T>(key, obj);
        }

        public static async Task InsertObject<T>(T obj) where T : BaseModel
        {
            if (obj != null)
            {
                // Storing under an existing DataStoreId replaces the earlier value.
                await _cache.InsertObject<T>(obj.DataStoreId, obj);
            }
        }

        public static async Task InsertObjects<T>(List<T> objs) where T : BaseModel
        {
            if (objs != null && objs.Count > 0)
            {
                Dictionary<string, T> values = new Dictionary<string, T>();

                foreach (T obj in objs)
                {
                    // Duplicate ids keep the first object: two objects with id "a" insert only the
                    // first one.
                    if (!values.ContainsKey(obj.DataStoreId))
                    {
                        values.Add(obj.DataStoreId, obj);
                    }
                }

                await _cache.InsertObjects<T>(values);
            }
        }

        private static async Task<bool> KeyExists(string key)
        {
            var keys = await _cache.GetAllKeys();
            // Exact, case-sensitive match against every key currently stored.
            return keys.Contains(key);
        }
    }
}
