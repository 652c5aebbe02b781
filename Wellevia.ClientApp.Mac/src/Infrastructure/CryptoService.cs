/*
 * Encrypts and decrypts byte arrays through AesCipher with per-mode keys that come from
 * ICryptoKeyStorage, creating and storing a random 32-byte key when no valid one is stored.
 * InitCryptoKey and InitUserKey load the shared and user keys into a locked cache. Encrypt,
 * Decrypt, IsEncrypted, GetPartsFromEncrypted2 and DecryptStreamToken read only that cache, so the
 * matching Init must run first or KeyOf throws. EncryptDataAsync and DecryptDataAsync instead
 * fetch the key from storage on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Helpers;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class CryptoService : ICryptoService
    {
        private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghjklmnopqrstuvwxyz!@#$%^&*()_+{}[]|<>,.?/";
        private const int pwdLength = 40;

        private const int iterations = 5000;
        private const int saltlength = 32;
        private const int keylength = 32;
        private const int ivlength = 16;
        private readonly ICryptoKeyStorage _cryptoKeyStorage;
        private readonly IMvxLog _log;
        /// <summary>
        /// The key of each mode once InitCryptoKey / InitUserKey has run.
        /// </summary>
        private readonly Dictionary<CryptoMode, byte[]> _keys = new Dictionary<CryptoMode, byte[]>();

        public CryptoService(ICryptoKeyStorage cks, IMvxLog log)
        {
            _log = log;
            _cryptoKeyStorage = cks;
        }

        public async Task InitCryptoKey()
        {
            var key = await GetKey(null, CryptoMode.Shared).ConfigureAwait(false);
            // The lock guards the cache because the Init methods and the readers may run on
            // different threads after ConfigureAwait(false).
            lock (_keys)
                _keys[CryptoMode.Shared] = key;
        }

        public async Task InitUserKey(string userId)
        {
            var key = await GetKey(userId, CryptoMode.UserSpecific).ConfigureAwait(false);
            lock (_keys)
                _keys[CryptoMode.UserSpecific] = key;
        }

        public Task<byte[]> Encrypt(byte[] bytes, CryptoMode cryptoMode = CryptoMode.UserSpecific)
            => Task.FromResult(AesCipher.Encrypt(bytes, KeyOf(cryptoMode)));

        public Task<byte[]> Decrypt(byte[] encryptedData, CryptoMode cryptoMode = CryptoMode.UserSpecific)
            => Task.FromResult(AesCipher.Decrypt(encryptedData, KeyOf(cryptoMode)));

        /// <summary>
        /// An encrypted entry is the IV and whole AES blocks that decrypt with the user key.
        /// </summary>
        public bool IsEncrypted(byte[] data)
        {
            // Requires an IV plus at least one block, in whole 16-byte blocks: 48 bytes passes,
            // while 40 or 16 bytes do not.
            if (data == null || data.Length < ivlength + 16 || data.Length % 16 != 0)
                return false;
            // Without a user key this returns false instead of letting KeyOf throw.
            lock (_keys)
                if (!_keys.ContainsKey(CryptoMode.UserSpecific))
                    return false;
            try
            {
                AesCipher.Decrypt(data, KeyOf(CryptoMode.UserSpecific));
                return true;
            }
            catch (CryptographicException)
            {
                // Only a CryptographicException means the data is not encrypted; other exceptions
                // from the cipher still propagate.
                return false;
            }
        }

        /// <summary>
        /// The decrypted entry may start with the file location: its UTF-8 length (4 bytes, little
        /// endian) and the path; the rest is the data. Without such a header the path is null.
        /// </summary>
        public async Task<(byte[] Data, string Path)> GetPartsFromEncrypted2(byte[] data)
        {
            var plain = await Decrypt(data).ConfigureAwait(false);
            if (plain.Length >= 4)
            {
                // BitConverter uses the machine's byte order, which is little endian on both Intel
                // and Apple silicon Macs.
                var length = BitConverter.ToInt32(plain, 0);
                // Rejects zero, negative and too-long lengths. For example, plain text of 4 + 5 +
                // 100 bytes with length 5 and path "/tmp/" returns the last 100 bytes and "/tmp/".
                if (length > 0 && length <= plain.Length - 4)
                {
                    try
                    {
                        // The throwing encoder turns invalid UTF-8 into a
                        // DecoderFallbackException, an ArgumentException caught below, so such
                        // data is returned whole.
                        var path = new UTF8Encoding(false, true).GetString(plain, 4, length);
                        if (Path.IsPathRooted(path) && path.IndexOfAny(Path.GetInvalidPathChars()) < 0)
                            return (plain.AsSpan(4 + length).ToArray(), path);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            return (plain, null);
        }

        public string ComputeMD5Hash(string input)
        {
            // A null input hashes as the empty string; the result is 32 lowercase hex characters.
            using (var md5 = MD5.Create())
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty))).ToLowerInvariant();
        }

        /// <summary>
        /// A stream token is the Base64 of the shared-key encrypted JSON of the model.
        /// </summary>
        public T DecryptStreamToken<T>(string streamToken)
        {
            // Needs the shared key from InitCryptoKey; invalid Base64 throws FormatException.
            var bytes = AesCipher.Decrypt(Convert.FromBase64String(streamToken), KeyOf(CryptoMode.Shared));
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
        }

        private byte[] KeyOf(CryptoMode cryptoMode)
        {
            lock (_keys)
            {
                if (!_keys.TryGetValue(cryptoMode, out var key))
                    throw new InvalidOperationException($"The {cryptoMode} crypto key is not initialized.");
                return key;
            }
        }

        /// <summary>
        /// The stored key of the user (or the shared one), made and stored on first use.
        /// </summary>
        private async Task<byte[]> GetKey(string userId, CryptoMode cryptoMode)
        {
            var stored = cryptoMode == CryptoMode.Shared
                ? await _cryptoKeyStorage.GetDefault().ConfigureAwait(false)
                : await _cryptoKeyStorage.GetForUser(userId).ConfigureAwait(false);
            // A stored key of the wrong length counts as missing and is replaced by a new one.
            if (stored.HasValue && stored.Value.Key != null && stored.Value.Key.Length == keylength)
                return stored.Value.Key;

            // A fresh IV is stored along with the key, but only the key is returned and used.
            var key = new CryptoKey { Key = RandomNumberGenerator.GetBytes(keylength), IV = RandomNumberGenerator.GetBytes(ivlength) };
            if (cryptoMode == CryptoMode.Shared)
                await _cryptoKeyStorage.Store(key).ConfigureAwait(false);
            else
                await _cryptoKeyStorage.StoreForUser(userId, key).ConfigureAwait(false);
            return key.Key;
        }

        public async Task<byte[]> EncryptDataAsync(byte[] data, string userId, CryptoMode cryptoMode)
        {
            _log.Info("Encrypting data...");
            // Null or empty input gives null rather than an empty array.
            if (data == null || data.Length == 0) return null;
            var encryptionKey = await this.GetKey(userId, cryptoMode).ConfigureAwait(false);
            _log.Info("Key gotten for encryption...");
            if (encryptionKey == null || encryptionKey.Length != keylength) return null;

            var encryptedData = AesCipher.Encrypt(data, encryptionKey);
            _log.Info("Data encryption finished.");
            return encryptedData;
        }

        public async Task<byte[]> DecryptDataAsync(byte[] encryptedData, string userId, CryptoMode cryptoMode)
        {
            _log.Info("Decrypting data.Please wait...");
            if (encryptedData == null || encryptedData.Length == 0) return null;
            var encryptionKey = await this.GetKey(userId, cryptoMode).ConfigureAwait(false);
            _log.Info("Key gotten for decryption...");
            if (encryptionKey == null || encryptionKey.Length != keylength) return null;
            var bytes = AesCipher.Decrypt(encryptedData, encryptionKey);
            _log.Info("Data decryption finished.");
            return bytes;
        }

        public async Task DeleteKeysAsync(string userId)
        {
            // Overwrites the user's entry with an empty key. Once that is read back, GetKey treats
            // it as missing and makes a new key, so earlier data no longer decrypts through
            // DecryptDataAsync.
            await this._cryptoKeyStorage.StoreForUser(userId, default(CryptoKey));
        }
    }
}
