/*
 * Keeps crypto keys in one JSON file that maps names to keys. Every call loads the whole file. A
 * store loads it, changes one entry and rewrites the file, all under one lock, and the returned
 * tasks are already complete.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.MacOSUtils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// macOS implementation of ICryptoKeyStorage: the keys are kept in a file in the app's folder,
    /// the shared one under "default" and each user's under its id. Storing a key without bytes
    /// removes it.
    /// </summary>
    public class CryptoKeyStorage : ICryptoKeyStorage
    {
        private const string DefaultName = "default";
        /// <summary>
        /// Static, so all instances share it and one instance's read-modify-write cannot interleave
        /// with another's and lose an entry.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private readonly string _filePath = Path.Combine(EnvHelper.AppDataPath, "keys.json");

        public Task<CryptoKey?> GetDefault() => Task.FromResult(Read(DefaultName));

        /// <summary>
        /// The "user_" prefix keeps a user id of "default" from overwriting the shared key.
        /// </summary>
        public Task<CryptoKey?> GetForUser(string userId) => Task.FromResult(Read("user_" + userId));

        public Task Store(CryptoKey cryptoKey) => Write(DefaultName, cryptoKey);

        public Task StoreForUser(string userId, CryptoKey cryptoKey) => Write("user_" + userId, cryptoKey);

        private CryptoKey? Read(string name)
        {
            lock (_syncRoot)
                return Load().TryGetValue(name, out var key) ? key : (CryptoKey?)null;
        }

        private Task Write(string name, CryptoKey cryptoKey)
        {
            lock (_syncRoot)
            {
                var keys = Load();
                if (cryptoKey.Key == null)
                    keys.Remove(name);
                else
                    keys[name] = cryptoKey;
                // Creates the app folder on the first write, so WriteAllText does not fail on a
                // missing directory.
                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                File.WriteAllText(_filePath, JsonConvert.SerializeObject(keys));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A missing file, or one holding JSON null, yields an empty dictionary, so reads return
        /// null.
        /// </summary>
        private Dictionary<string, CryptoKey> Load()
            => File.Exists(_filePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, CryptoKey>>(File.ReadAllText(_filePath)) ?? new Dictionary<string, CryptoKey>()
                : new Dictionary<string, CryptoKey>();
    }
}
