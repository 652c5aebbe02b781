/*
 * Remembers the client address that the server reports in a response header, with an expiry one
 * day ahead, and keeps it in a data file so it is known after a restart. The constructor starts
 * reading that file at once without waiting. Each Track call awaits that read before comparing, so
 * the comparison sees the stored value. A semaphore of one lets only one Track call compare and
 * write at a time. Errors while comparing or storing are logged, not thrown to the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services.Tracking {
    public class IpAddressTracker : IIpAddressTracker {
        private const string ClientIpAddressHeader = "wellevia.ip";
        private const string IpTrackingFileName = "wellevia.clientInfo";
        private static readonly TimeSpan IpInfoLifetime = TimeSpan.FromDays(1);

        private readonly SemaphoreSlim _semaphore;
        private readonly IFileStorage _fileStorage;
        private readonly IMvxLog _log;
        
        /// <summary>
        /// Started once in the constructor; each Track call awaits it under the lock rather than
        /// the constructor blocking on file access.
        /// </summary>
        private readonly Task _loadIpFromStorageTask;
        public ClientIpInfo CurrentIpInfo { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IpAddressTracker"/> class.
        /// </summary>
        public IpAddressTracker(IFileStorage fileStorage, IMvxLog log) {
            _log = log;
            _fileStorage = fileStorage;
            _semaphore = new SemaphoreSlim(1);
            _loadIpFromStorageTask = LoadIpFromStorageAsync();
        }

        /// <summary>
        /// Leaves CurrentIpInfo null when no file has been stored yet.
        /// </summary>
        private async Task LoadIpFromStorageAsync() {
            if (_fileStorage.FileExists(FileTypes.Data, IpTrackingFileName)) {
                using (Stream stream = await _fileStorage.Read(FileTypes.Data, IpTrackingFileName))
                using (var reader = new StreamReader(stream)) {
                    CurrentIpInfo = JsonConvert.DeserializeObject<ClientIpInfo>(await reader.ReadToEndAsync());
                }
            }
        }

        /// <summary>
        /// Keeps the address the server saw for this client (sent in a response header) and stores
        /// it, so it is known again after a restart.
        /// </summary>
        public async Task Track(HttpResponseMessage response) {
            if (response == null || !response.Headers.TryGetValues(ClientIpAddressHeader, out var values)) {
                return;
            }

            // Only the first header value counts; an empty or blank value is ignored like a
            // missing header.
            var ipAddress = values.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(ipAddress)) {
                return;
            }

            await _semaphore.WaitAsync();
            try {
                await _loadIpFromStorageTask;
                // An unchanged, unexpired address is left alone, so the file is rewritten only
                // when the address changes or its day has passed. For example, the same address
                // arriving a day and a half after it was stored is written again with a fresh
                // expiry.
                if (CurrentIpInfo != null && CurrentIpInfo.IpAddress == ipAddress && !CurrentIpInfo.IsExpired) {
                    return;
                }

                CurrentIpInfo = new ClientIpInfo(ipAddress) { ExpiresAt = DateTime.UtcNow.Add(IpInfoLifetime) };
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(CurrentIpInfo)))) {
                    await _fileStorage.Write(FileTypes.Data, IpTrackingFileName, stream);
                }
            }
            catch (Exception exception) {
                _log.ErrorException("Storing the client address failed", exception);
            }
            finally {
                // Released in finally, so an early return or a failure never leaves later Track
                // calls waiting.
                _semaphore.Release();
            }
        }
    }
}
