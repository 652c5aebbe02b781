using System;
using System.IO;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    public interface IScoreDiskCache
    {
        /// <summary>
        /// Writes are queued, so the callback, when given, is the only signal here that the bytes
        /// reached disk.
        /// </summary>
        Task AddToSavingQueueIfNotExistsAsync(string key, byte[] bytes, Action writeFinished = null);

        Task<bool> ExistsAsync(string key);

        /// <summary>
        /// Named Try, so callers should expect no stream when the key is absent.
        /// </summary>
        Task<Stream> TryGetStreamAsync(string key);

        Task CloseAsync();

        Task RemoveAsync(string key);

        /// <summary>
        /// Removes this cache's entries unless it is the cache of the given instrument version
        /// (null keeps none); true when entries were removed.
        /// </summary>
        Task<bool> Cleanup(string instrumentVersion);

        /// <summary>
        /// Completes once every write queued so far has landed (or failed).
        /// </summary>
        Task FlushAsync();
    }
}
