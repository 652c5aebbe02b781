using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Helper;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Encrypts and decrypts per-user data with a key fetched from the key storage for the given
    /// user and mode.
    /// </summary>
    public class CryptoService : ICryptoService
    {
        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghjklmnopqrstuvwxyz!@#$%^&*()_+{}[]|<>,.?/";
        private const int pwdLength = 40;

        private const int iterations = 5000;
        private const int saltlength = 32;
        /// <summary>
        /// Keys from storage must be exactly this many bytes (32 bytes, a 256-bit key) or both
        /// operations return null.
        /// </summary>
        private const int keylength = 32;
        private const int ivlength = 16;
        private readonly ICryptoKeyStorage _cryptoKeyStorage;
        private readonly IMvxLog _log;

        public CryptoService(ICryptoKeyStorage cks, IMvxLog log)
        {
            _log = log;
            _cryptoKeyStorage = cks;
        }

        public async Task<byte[]> EncryptDataAsync(byte[] data, string userId, CryptoMode cryptoMode)
        {
            _log.Info("Encrypting data...");
            // Null or empty input yields null rather than an empty array, so callers must handle
            // null.
            if (data == null || data.Length == 0) return null;
            var encryptionKey = await this._cryptoKeyStorage.GetKey(userId, cryptoMode).ConfigureAwait(false);
            _log.Info("Key gotten for encryption...");
            // A missing key or one of the wrong length gives null instead of throwing.
            if (encryptionKey == null || encryptionKey.Length != keylength) return null;

            var encryptedData = AesCipher.Encrypt(data, encryptionKey);
            _log.Info("Data encryption finished.");
            return encryptedData;
        }

        public async Task<byte[]> DecryptDataAsync(byte[] encryptedData, string userId, CryptoMode cryptoMode)
        {
            _log.Info("Decrypting data.Please wait...");
            if (encryptedData == null || encryptedData.Length == 0) return null;
            var encryptionKey = await this._cryptoKeyStorage.GetKey(userId, cryptoMode).ConfigureAwait(false);
            _log.Info("Key gotten for decryption...");
            // Same key checks as encryption; without a valid key nothing is decrypted and null is
            // returned.
            if (encryptionKey == null || encryptionKey.Length != keylength) return null;
            var bytes = AesCipher.Decrypt(encryptedData, encryptionKey);
            _log.Info("Data decryption finished.");
            return bytes;
        }

        /// <summary>
        /// Removes the user's stored key, after which data encrypted under it cannot be decrypted
        /// here.
        /// </summary>
        public async Task DeleteKeysAsync(string userId)
        {
            await this._cryptoKeyStorage.RemoveKey(userId);
        }
    }
}
