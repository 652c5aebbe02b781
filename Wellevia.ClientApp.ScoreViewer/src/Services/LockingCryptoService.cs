using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// A CryptoService whose key initializations run one at a time.
    /// </summary>
    public class LockingCryptoService : CryptoService
    {
        private readonly SemaphoreSlim _semaphoreSlim;

        public LockingCryptoService(ICryptoKeyStorage cryptoKeyStorage) : base(cryptoKeyStorage)
        {
            _semaphoreSlim = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Loads (or makes and stores) the shared key; one initialization runs at a time.
        /// </summary>
        public override async Task InitCryptoKey()
        {
            await _semaphoreSlim.WaitAsync().ConfigureAwait(false);
            try
            {
                await LoadOrCreateKey(CryptoMode.Shared, null).ConfigureAwait(false);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Loads (or makes and stores) the key of the user; one initialization runs at a time.
        /// </summary>
        public override async Task InitUserKey(string userId)
        {
            await _semaphoreSlim.WaitAsync().ConfigureAwait(false);
            try
            {
                await LoadOrCreateKey(CryptoMode.UserSpecific, userId).ConfigureAwait(false);
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }
    }
}
