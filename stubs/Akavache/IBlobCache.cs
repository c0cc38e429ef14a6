// Stands in for Akavache's IBlobCache (a key-value store of serialized objects); values are JSON text here.
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<string> Get(string key);

        IObservable<Unit> Insert(IDictionary<string, string> values);

        IObservable<Unit> Invalidate(IEnumerable<string> keys);

        IObservable<Unit> InvalidateAll();

        IObservable<Unit> Vacuum();

        IObservable<IEnumerable<string>> GetAllKeys();
    }
}
