using System.Runtime.CompilerServices;
using System;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Utils;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Persists the signed-in account in the keychain. The keychain storage is created lazily, on
    /// first use.
    /// </summary>
    public static class AccountStoreMac
    {
        private static readonly Lazy<KeychainSecureStorage> _storage;

        private static KeychainSecureStorage SecureStorage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _storage.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save(Core.Models.ServiceAccount account)
        {
            string serializedValue = account.Serialize();
            // This key has to match the one used when the account is read back.
            SecureStorage.StoreValue("bootstrap_account", serializedValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AccountStoreMac()
        {
            _storage = new Lazy<KeychainSecureStorage>(() =>
            {
                // The service name groups this entry in the keychain. Changing it leaves earlier
                // saved entries unreachable under the new name.
                return new KeychainSecureStorage("Wellevia.bootstrap_account");
            });
        }
    }
}
