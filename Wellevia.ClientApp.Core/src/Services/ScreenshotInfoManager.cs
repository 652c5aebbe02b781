/*
 * Keeps a per-user map of screenshot details and a total screenshot limit in two encrypted JSON
 * files in data storage. Every public method waits on one semaphore first, so the cached values
 * and file access belong to one caller at a time, and the private helpers run only under it.
 * Reading goes file, decrypt in shared mode, UTF-8 text, JSON object, and writing runs the same
 * steps backwards. The map is loaded once and then served from memory, while the limit is cached
 * once a read or an update gives a value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Caps and stores per-user screenshot counts; the count map is keyed by a string per user.
    /// </summary>
    public class ScreenshotInfoManager : IScreenshotInfoManager
    {
        #region Fields
        /// <summary>
        /// The file names are public constants, so renaming them leaves any data already stored
        /// under the old names unread.
        /// </summary>
        public const string ScreenshotInfoFilename = @"wellevia.scrinf";
        public const string ScreenshotInfoLimitFilename = @"wellevia.lmt.scrinf";
        /// <summary>
        /// Limit used while no stored limit is known; _currentScreenshotLimit stays null until one
        /// is set.
        /// </summary>
        private const int DefaultScreenshotLimit = 3;

        private int? _currentScreenshotLimit;
        /// <summary>
        /// One semaphore guards _info and the limit so file reads and writes do not interleave.
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        private Dictionary<string, UserScreenshotInfoModel> _info;
        private readonly IFileStorage _fileStorage;
        private readonly ICryptoService _cryptoService;
        private readonly IMvxLog _log;
        #endregion

        #region Properties
        #endregion

        #region Lifecycle

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScreenshotInfoManager(IFileStorage fileStorage, ICryptoService cryptoService, IMvxLog log)
        {
            _fileStorage = fileStorage;
            _cryptoService = cryptoService;
            _log = log;
            // An initial count and maximum of 1 make this a lock that cannot be re-entered, so a
            // method holding it must not call another public method or it waits on itself.
            _semaphore = new SemaphoreSlim(1, 1);
        }
        #endregion

        #region IScreenshotInfoManager implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<int> GetScreenshotLimit()
        {
            await _semaphore.WaitAsync();
            try
            {
                // A missing or unreadable limit file leaves the field null, so the file is read
                // again on each call until a value turns up.
                if (_currentScreenshotLimit == null)
                {
                    var info = await ReadAsync<TotalScreenshotInfoModel>(ScreenshotInfoLimitFilename);
                    _currentScreenshotLimit = info?.TotalLimit;
                }

                // Example: with no stored limit the call returns 3, and after a stored TotalLimit
                // of 10 it returns 10 with no further file reads.
                return _currentScreenshotLimit ?? DefaultScreenshotLimit;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task UpdateScreenshotLimitInfo(TotalScreenshotInfoModel info)
        {
            await _semaphore.WaitAsync();
            try
            {
                // A null info clears the cached limit, and the written file then reads back as
                // null, so later calls return the default.
                _currentScreenshotLimit = info?.TotalLimit;
                // The cache is set before the write, so if the write throws, the new limit stays
                // in memory for this run while the file keeps the old one.
                await WriteAsync(ScreenshotInfoLimitFilename, info);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<UserScreenshotInfoModel> GetScreenshotInfo(string userId)
        {
            await _semaphore.WaitAsync();
            try
            {
                var info = await LoadInfoAsync();
                // A null id or an unknown user gives null rather than an exception.
                return userId != null && info.TryGetValue(userId, out var model) ? model : null;
            }
            finally
            {
                _semaphore.Release();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task SaveScreenshotInfo(string userId, UserScreenshotInfoModel model)
        {
            await _semaphore.WaitAsync();
            try
            {
                var info = await LoadInfoAsync();
                // userId must not be null, because the dictionary indexer rejects a null key; an
                // existing entry for the same id is replaced.
                info[userId] = model;
                // The whole map is serialized and written each time, not only the changed entry.
                await WriteAsync(ScreenshotInfoFilename, info);
            }
            finally
            {
                _semaphore.Release();
            }
        }
        #endregion

        #region Private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<Dictionary<string, UserScreenshotInfoModel>> LoadInfoAsync()
        {
            // The map is loaded once per instance, so file changes made elsewhere are not seen
            // afterwards.
            if (_info == null)
            {
                // A missing or failed read yields an empty map, and the next save writes that map
                // over the file.
                _info = await ReadAsync<Dictionary<string, UserScreenshotInfoModel>>(ScreenshotInfoFilename)
                        ?? new Dictionary<string, UserScreenshotInfoModel>();
            }

            return _info;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<T> ReadAsync<T>(string filename) where T : class
        {
            try
            {
                // A missing file counts as no data and is not logged as an error.
                if (!_fileStorage.FileExists(FileTypes.Data, filename))
                {
                    return null;
                }

                using (var stream = await _fileStorage.Read(FileTypes.Data, filename))
                using (var memory = new MemoryStream())
                {
                    await stream.CopyToAsync(memory);
                    // The file is copied into memory first because decryption takes a whole byte
                    // array.
                    var bytes = await _cryptoService.Decrypt(memory.ToArray(), CryptoMode.Shared);
                    return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
                }
            }
            catch (Exception exception)
            {
                // Any failure in reading, decrypting or JSON parsing is logged and returned as
                // null, so callers treat it as absent data.
                _log.ErrorException($"Reading {filename} failed", exception);
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task WriteAsync<T>(string filename, T value)
        {
            // Unlike ReadAsync, errors here are not caught and reach the caller, and the caller's
            // finally block still releases the semaphore.
            var bytes = await _cryptoService.Encrypt(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)), CryptoMode.Shared);
            using (var stream = new MemoryStream(bytes))
            {
                await _fileStorage.Write(FileTypes.Data, filename, stream);
            }
        }
        #endregion
    }
}
