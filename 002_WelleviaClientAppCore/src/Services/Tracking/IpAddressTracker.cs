using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services.Tracking {
    /// <summary>
    /// Holds client IP information read from local storage.
    /// </summary>
    public class IpAddressTracker : IIpAddressTracker {
        private const string ClientIpAddressHeader = "wellevia.ip";
        private const string IpTrackingFileName = "wellevia.clientInfo";

        private readonly SemaphoreSlim _semaphore;
        private readonly IFileStorage _fileStorage;
        private readonly IMvxLog _log;
        
        private readonly Task _loadIpFromStorageTask;
        public ClientIpInfo CurrentIpInfo { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IpAddressTracker"/> class.
        /// </summary>
        public IpAddressTracker(IFileStorage fileStorage, IMvxLog log) {
            _log = log;
            _fileStorage = fileStorage;
            _semaphore = new SemaphoreSlim(1);
            // Started in the constructor and not awaited here; CurrentIpInfo stays null until it
            // finishes, and any exception stays in this task.
            _loadIpFromStorageTask = LoadIpFromStorageAsync();
        }

        private async Task LoadIpFromStorageAsync() {
            // With no stored file CurrentIpInfo remains null.
            if (await _fileStorage.ExistsAsync(IpTrackingFileName)) {
                using (Stream stream = await _fileStorage.ReadFileAsync(IpTrackingFileName))
                using (var reader = new StreamReader(stream)) {
                    CurrentIpInfo = JsonConvert.DeserializeObject<ClientIpInfo>(await reader.ReadToEndAsync());
                }
            }
        }
    }
}
