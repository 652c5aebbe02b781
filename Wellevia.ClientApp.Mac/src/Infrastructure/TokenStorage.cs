/*
 * Persists sign-in token data as a JSON string stored under one property of a ServiceAccount,
 * which is itself written as JSON to account.json in the app data folder. After the first
 * successful read the account stays cached in memory. Get, Store and Delete all take the same
 * lock, so a Store cannot run in the middle of a Get's first load. The work is synchronous, and
 * each method returns an already completed task.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Foundation;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Mac.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Holds the last used account alongside a lock object.
    /// The account keeps the tokens as one property and is saved in a file in the app's folder.
    /// </summary>
    public class TokenStorage : ITokenStorage
    {
        private const string AccountId = "wellevia";
        private const string TokenDataProperty = "tokenData";

        private readonly object _lock;

        /// <summary>
        /// Null means not loaded yet or deleted; while it is null, every Get checks the file again.
        /// </summary>
        private ServiceAccount _lastUsedAccount;

        private readonly string _accountFilePath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TokenStorage()
        {
            _lock = new object();
            _accountFilePath = Path.Combine(EnvHelper.AppDataPath, "account.json");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<TokenData?> Get()
        {
            lock (_lock)
            {
                if (_lastUsedAccount == null && File.Exists(_accountFilePath))
                    _lastUsedAccount = JsonConvert.DeserializeObject<ServiceAccount>(File.ReadAllText(_accountFilePath));

                // A missing file or a missing token property gives null rather than an exception.
                if (_lastUsedAccount == null || !_lastUsedAccount.Properties.TryGetValue(TokenDataProperty, out var json))
                    return Task.FromResult<TokenData?>(null);

                return Task.FromResult<TokenData?>(JsonConvert.DeserializeObject<TokenData>(json));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task Store(TokenData tokenData)
        {
            lock (_lock)
            {
                var account = new ServiceAccount(AccountId);
                account.Properties[TokenDataProperty] = JsonConvert.SerializeObject(tokenData);
                // The app data folder may not exist before the first store, and WriteAllText would
                // fail without it.
                Directory.CreateDirectory(Path.GetDirectoryName(_accountFilePath));
                File.WriteAllText(_accountFilePath, JsonConvert.SerializeObject(account));
                // The cache is replaced only after the file write returns, so a failed write keeps
                // the earlier account in memory.
                _lastUsedAccount = account;
            }
            return Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task Delete()
        {
            lock (_lock)
            {
                // File.Delete does not throw for an absent file whose folder exists, so Delete can
                // run when nothing was stored.
                File.Delete(_accountFilePath);
                _lastUsedAccount = null;
            }
            return Task.CompletedTask;
        }
    }
}
