using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Takes care of initialization and management of crypto keys.
    /// </summary>
    public abstract class CryptoService : ICryptoService
    {
        /// <summary>
        /// The storage is meant for the derived classes' key initialization.
        /// </summary>
        private readonly ICryptoKeyStorage _cryptoKeyStorage;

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
            _keys = new Dictionary<CryptoMode, CryptoKey>();
        }

        /// <summary>
        /// Sets the key of a mode; a new random key is made and stored when the storage holds none.
        /// </summary>
        protected async Task<CryptoKey> LoadOrCreateKey(CryptoMode cryptoMode, string userId)
        {
            var stored = userId == null
                ? await _cryptoKeyStorage.GetDefault().ConfigureAwait(false)
                : await _cryptoKeyStorage.GetForUser(userId).ConfigureAwait(false);
            CryptoKey key;
            if (stored.HasValue && stored.Value.Key != null && stored.Value.IV != null)
            {
                key = stored.Value;
            }
            else
            {
                key = new CryptoKey { Key = RandomNumberGenerator.GetBytes(32), IV = RandomNumberGenerator.GetBytes(16) };
                if (userId == null)
                    await _cryptoKeyStorage.Store(key).ConfigureAwait(false);
                else
                    await _cryptoKeyStorage.StoreForUser(userId, key).ConfigureAwait(false);
            }
            lock (_keys)
                _keys[cryptoMode] = key;
            return key;
        }

        private CryptoKey GetKey(CryptoMode cryptoMode)
        {
            lock (_keys)
            {
                if (!_keys.TryGetValue(cryptoMode, out var key))
                    throw new InvalidOperationException($"The {cryptoMode} crypto key is not initialized.");
                return key;
            }
        }

        private static Aes CreateAes(CryptoKey key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key.Key;
            aes.IV = key.IV;
            return aes;
        }

        public Task<byte[]> Encrypt(byte[] bytes, CryptoMode cryptoMode = CryptoMode.UserSpecific)
        {
            using (var aes = CreateAes(GetKey(cryptoMode)))
                return Task.FromResult(aes.EncryptCbc(bytes, aes.IV, PaddingMode.PKCS7));
        }

        public Task<byte[]> Decrypt(byte[] encryptedData, CryptoMode cryptoMode = CryptoMode.UserSpecific)
        {
            using (var aes = CreateAes(GetKey(cryptoMode)))
                return Task.FromResult(aes.DecryptCbc(encryptedData, aes.IV, PaddingMode.PKCS7));
        }

        /// <summary>
        /// An encrypted entry is whole AES blocks that decrypt with the user key.
        /// </summary>
        public bool IsEncrypted(byte[] data)
        {
            if (data == null || data.Length == 0 || data.Length % 16 != 0)
                return false;
            lock (_keys)
                if (!_keys.ContainsKey(CryptoMode.UserSpecific))
                    return false;
            try
            {
                Decrypt(data).GetAwaiter().GetResult();
                return true;
            }
            catch (CryptographicException)
            {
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
                var length = BitConverter.ToInt32(plain, 0);
                if (length > 0 && length <= plain.Length - 4)
                {
                    try
                    {
                        var path = new System.Text.UTF8Encoding(false, true).GetString(plain, 4, length);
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
            using (var md5 = MD5.Create())
                return Convert.ToHexString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input ?? string.Empty))).ToLowerInvariant();
        }

        /// <summary>
        /// A stream token is the Base64 of the shared-key encrypted JSON of the model.
        /// </summary>
        public T DecryptStreamToken<T>(string streamToken)
        {
            var bytes = Decrypt(Convert.FromBase64String(streamToken), CryptoMode.Shared).GetAwaiter().GetResult();
            return JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(bytes));
        }
    }
}
