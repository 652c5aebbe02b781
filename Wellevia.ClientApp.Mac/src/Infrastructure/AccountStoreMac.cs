/*
 * Saves a service account in the keychain by turning it into JSON with Newtonsoft.Json and putting
 * it under the key "bootstrap_account". The keychain storage is built by a Lazy set up in the
 * static constructor, so it is created on the first Save and shared by every later call.
 */
using System.Runtime.CompilerServices;
using System;
using MvvmCross.Logging;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public static class AccountStoreMac
    {
        /// <summary>
        /// Uses Lazy's default thread-safe mode, so concurrent first calls still build only one
        /// storage.
        /// </summary>
        private static readonly Lazy<KeychainSecureStorage> _storage;

        private static KeychainSecureStorage SecureStorage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _storage.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save(Core.Models.ServiceAccount account)
        {
            string serializedValue = JsonConvert.SerializeObject(account);
            SecureStorage.Put("bootstrap_account", serializedValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AccountStoreMac()
        {
            _storage = new Lazy<KeychainSecureStorage>(() =>
            {
                // The entries are grouped in the keychain under KeychainSecureStorage.Alias.
                return new KeychainSecureStorage(MvxLog.Instance);
            });
        }
    }
}
