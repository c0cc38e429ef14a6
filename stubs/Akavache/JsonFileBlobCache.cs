// Stands in for Akavache's encrypted SQLite cache: keys and JSON values in <device dir>/<file>, written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    internal class JsonFileBlobCache : IBlobCache
    {
        readonly object _lock = new object();
        readonly string _fileName;
        string _path;
        Dictionary<string, string> _values;

        public JsonFileBlobCache(string fileName)
        {
            _fileName = fileName;
        }

        public IObservable<string> Get(string key)
        {
            return Run(() => Use(v => v.TryGetValue(key, out var json) ? json : throw new KeyNotFoundException("Key not found: " + key)));
        }

        public IObservable<Unit> Insert(IDictionary<string, string> values)
        {
            return Change(v =>
            {
                foreach (var pair in values)
                {
                    v[pair.Key] = pair.Value;
                }
            });
        }

        public IObservable<Unit> Invalidate(IEnumerable<string> keys)
        {
            return Change(v =>
            {
                foreach (var key in keys.ToList())
                {
                    v.Remove(key);
                }
            });
        }

        public IObservable<Unit> InvalidateAll() => Change(v => v.Clear());

        /// <summary>
        /// Does nothing in this stub and returns at once; Akavache's Vacuum removes expired entries
        /// and runs the store's cleanup.
        /// </summary>
        public IObservable<Unit> Vacuum() => Observable.Return(Unit.Default);

        public IObservable<IEnumerable<string>> GetAllKeys() => Run(() => Use(v => (IEnumerable<string>)v.Keys.ToList()));

        public void Flush()
        {
            lock (_lock)
            {
                if (_values != null)
                {
                    Save();
                }
                _values = null;
            }
        }

        IObservable<Unit> Change(Action<Dictionary<string, string>> change)
        {
            return Run(() => Use(v =>
            {
                change(v);
                Save();
                return Unit.Default;
            }));
        }

        /// <summary>
        /// The work runs at the call, as Akavache queues it, so an observable nobody awaits still takes effect.
        /// </summary>
        static IObservable<T> Run<T>(Func<T> work)
        {
            try
            {
                return Observable.Return(work());
            }
            catch (Exception ex)
            {
                return Observable.Throw<T>(ex);
            }
        }

        T Use<T>(Func<Dictionary<string, string>, T> use)
        {
            lock (_lock)
            {
                // Read again after a Flush, or when the device folder is another one (another install).
                var dir = Environment.GetEnvironmentVariable("ELROTRA_DEVICE_DIR");
                var path = Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".elrotra-device") : dir, _fileName);
                if (_values == null || path != _path)
                {
                    _path = path;
                    _values = File.Exists(_path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) : new Dictionary<string, string>();
                }
                return use(_values);
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}
