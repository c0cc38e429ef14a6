// Stands in for Akavache's JSON and bulk extension methods (objects stored as Newtonsoft JSON under their keys).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public static class JsonSerializationMixin
    {
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(JsonConvert.DeserializeObject<T>);
        }

        /// <summary>
        /// Only the keys that exist are returned.
        /// </summary>
        public static IObservable<IDictionary<string, T>> GetObjects<T>(this IBlobCache blobCache, IEnumerable<string> keys)
        {
            return blobCache.GetAllKeys().Select(all =>
            {
                IDictionary<string, T> results = new Dictionary<string, T>();
                foreach (var key in keys.Intersect(all))
                {
                    results[key] = blobCache.GetObject<T>(key).Wait();
                }
                return results;
            });
        }

        /// <summary>
        /// Unlike Akavache's InsertObject, this stub takes no absoluteExpiration, so stored objects
        /// never expire and stay until invalidated.
        /// </summary>
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value)
        {
            return blobCache.Insert(new Dictionary<string, string> { { key, JsonConvert.SerializeObject(value) } });
        }

        public static IObservable<Unit> InsertObjects<T>(this IBlobCache blobCache, IDictionary<string, T> keyValuePairs)
        {
            return blobCache.Insert(keyValuePairs.ToDictionary(p => p.Key, p => JsonConvert.SerializeObject(p.Value)));
        }

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Invalidate(new[] { key });
        }

        public static IObservable<Unit> InvalidateObjects<T>(this IBlobCache blobCache, IEnumerable<string> keys)
        {
            return blobCache.Invalidate(keys);
        }
    }
}
