// Stand-in for Akavache (not served): a cache of objects by key; each call is an observable that
// runs off the caller's thread and ends with the result or the error.
using System;
using System.Reactive;

namespace Akavache
{
    public interface IBlobCache
    {
        /// <summary>The object stored under the key; fails with KeyNotFoundException when the key is missing or expired.</summary>
        IObservable<T> GetObject<T>(string key);

        /// <summary>Stores the object under the key, replacing what was there; it expires at absoluteExpiration if given.</summary>
        IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);

        IObservable<Unit> InvalidateAll();
    }
}
