using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using PCLCrypto;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Takes care of initialization and management of crypto keys.
    /// </summary>
    public abstract class CryptoService : ICryptoService
    {
        /// <summary>
        /// Storage and provider are meant for the derived classes' key initialization.
        /// </summary>
        private readonly ICryptoKeyStorage _cryptoKeyStorage;
        private readonly ISymmetricKeyAlgorithmProvider _provider;

        /// <summary>
        /// One key per CryptoMode, so initializing a mode again replaces its key.
        /// </summary>
        private readonly IDictionary<CryptoMode, CryptoKey> _keys;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract Task InitCryptoKey();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract Task InitUserKey(string userId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CryptoService(ICryptoKeyStorage cryptoKeyStorage)
        {
            _cryptoKeyStorage = cryptoKeyStorage;
        }
    }
}
