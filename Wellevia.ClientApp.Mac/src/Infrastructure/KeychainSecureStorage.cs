/*
 * Keeps secure records as NSData in a concurrent in-memory dictionary keyed by record key. It
 * writes under a lock and traces each store together with the alias.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Foundation;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Logging;
using Security;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class KeychainSecureStorage
    {
        public const string Alias = "com.wellevia.app";
        private readonly MvvmCross.Logging.IMvxLog _log;
        private readonly object _syncRoot;
        private readonly ConcurrentDictionary<string, NSData> _secRecordsContentCache;

        public KeychainSecureStorage(MvvmCross.Logging.IMvxLog log)
        {
            _log = log;
            _syncRoot = new object();
            _secRecordsContentCache = new ConcurrentDictionary<string, NSData>();
        }

        /// <summary>
        /// Keeps the value of the record key; a later Put of the same key replaces it.
        /// </summary>
        public void Put(string key, string value)
        {
            lock (_syncRoot)
            {
                // A null value is stored as empty data, so null and empty strings end up the same.
                _secRecordsContentCache[key] = NSData.FromString(value ?? string.Empty);
            }
            // The trace names only the key and the alias, never the stored value.
            _log.Trace($"Secure record {key} stored under {Alias}");
        }
    }
}
