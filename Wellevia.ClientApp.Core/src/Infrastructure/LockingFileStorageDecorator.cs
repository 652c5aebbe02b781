/*
 * Wraps another IFileStorage so that reads and writes of the same file name run one at a time.
 * Read, AddOrUpdateLocalTempFile and Write each wait on a semaphore keyed by the file name, call
 * the inner storage, and release the semaphore in a finally block. Calls for different names do
 * not block each other. Path lookup, existence checks, deletion and initialization pass straight
 * through without taking any lock.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Utils;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    /// <summary>
    /// Decorates <see cref="IFileStorage"/> with a synchronization logic
    /// </summary>
    /// <inheritdoc />
    public sealed class LockingFileStorageDecorator : IFileStorage
    {
        private readonly IFileStorage _fileStorage;
        /// <summary>
        /// Keyed by file name alone, so the same name under different file types shares one lock.
        /// </summary>
        private readonly KeyedSemaphoreSlim _keyedSemaphore;


        public LockingFileStorageDecorator(IFileStorage fileStorage)
        {
            _fileStorage = fileStorage;
            _keyedSemaphore = new KeyedSemaphoreSlim();
        }

        public string IsolatedStoragePath => _fileStorage.IsolatedStoragePath;

        public Task Init() => _fileStorage.Init();

        public Task<string> GetPath(string fileType, string fileName) => _fileStorage.GetPath(fileType, fileName);

        public bool FileExists(string fileType, string filename) => _fileStorage.FileExists(fileType, filename);

        /// <summary>
        /// Not locked, so a delete can run while a read or write of the same name is in progress.
        /// </summary>
        public bool Delete(string path) => _fileStorage.Delete(path);

        public async Task<Stream> Read(string fileType, string filename)
        {
            try
            {
                await _keyedSemaphore.WaitAsync(filename);
                return await _fileStorage.Read(fileType, filename);
            }
            finally
            {
                _keyedSemaphore.Release(filename);
            }
        }

        public async Task<string> AddOrUpdateLocalTempFile(string filename, Stream stream)
        {
            try
            {
                await _keyedSemaphore.WaitAsync(filename);
                return await _fileStorage.AddOrUpdateLocalTempFile(filename, stream);
            }
            finally
            {
                _keyedSemaphore.Release(filename);
            }
        }

        public async Task<string> Write(string fileType, string filename, Stream stream)
        {
            try
            {
                await _keyedSemaphore.WaitAsync(filename);
                return await _fileStorage.Write(fileType, filename, stream);
            }
            finally
            {
                _keyedSemaphore.Release(filename);
            }
        }
    }
}
