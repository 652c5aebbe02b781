/*
 * Supplies the app services the score viewer code pulls from the container, fixed to one temporary
 * folder, user 42 and a single in-memory AES key.
 */
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Helpers;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.Tests.ScoreViewerShared
{
    // The app's own services that these tests stand in for: a data folder, a signed-in user and an
    // AES crypto service with one random key.
    internal class TestDataFolder : IDataFolder
    {
        private readonly string _path;

        public TestDataFolder(string path) => _path = path;

        public string GetDataPath() => _path;

        /// <summary>
        /// Both paths return the same folder, so user-specific and shared databases all land in the
        /// test's folder.
        /// </summary>
        public string GetUserIrrelevantDataPath() => _path;
    }

    internal class TestIdentity : IIdentityService
    {
        /// <summary>
        /// This id becomes the "_42" prefix of the store's database file.
        /// </summary>
        public int? UserId => 42;
    }

    internal class TestCryptoService : ICryptoService
    {
        /// <summary>
        /// A fresh 32-byte key per instance; the tests register one instance, so every encrypt and
        /// decrypt uses the same key.
        /// </summary>
        private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);

        public Task InitCryptoKey() => Task.CompletedTask;

        public Task InitUserKey(string userId) => Task.CompletedTask;

        /// <summary>
        /// The crypto mode is ignored; all modes share the one key.
        /// </summary>
        public Task<byte[]> Encrypt(byte[] bytes, CryptoMode cryptoMode = CryptoMode.UserSpecific)
            => Task.FromResult(AesCipher.Encrypt(bytes, _key));

        public Task<byte[]> Decrypt(byte[] encryptedData, CryptoMode cryptoMode = CryptoMode.UserSpecific)
            => Task.FromResult(AesCipher.Decrypt(encryptedData, _key));

        /// <summary>
        /// Members the tests never call throw, so an unexpected call fails the test.
        /// </summary>
        public bool IsEncrypted(byte[] data) => throw new NotSupportedException();

        public Task<(byte[] Data, string Path)> GetPartsFromEncrypted2(byte[] data) => throw new NotSupportedException();

        public string ComputeMD5Hash(string input) => throw new NotSupportedException();

        public T DecryptStreamToken<T>(string streamToken) => throw new NotSupportedException();
    }
}
