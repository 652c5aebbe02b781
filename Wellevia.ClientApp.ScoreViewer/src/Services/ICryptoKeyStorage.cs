using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Utility class to store and retrieve AES keys.
    /// </summary>
    public interface ICryptoKeyStorage
    {
        /// <summary>
        /// Null means no key has been stored yet.
        /// </summary>
        Task<CryptoKey?> GetDefault();

        Task<CryptoKey?> GetForUser(string userId);

        Task Store(CryptoKey cryptoKey);

        Task StoreForUser(string userId, CryptoKey cryptoKey);
    }

    /// <summary>
    /// This is a mutable struct holding array references. Copies share the same Key and IV arrays.
    /// </summary>
    public struct CryptoKey
    {
        public byte[] Key;
        public byte[] IV;
    }
}
