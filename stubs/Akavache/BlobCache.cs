// Stand-in for Akavache (not served): the app's caches, placed by the application name in the
// user's local application data folder.
using System;
using System.IO;

namespace Akavache
{
    public static class BlobCache
    {
        private static readonly object _lock = new object();
        private static IBlobCache _userAccount;

        /// <summary>Names the folder of the caches; set it before a cache is first used.</summary>
        public static string ApplicationName { get; set; }

        /// <summary>The cache of the signed-in user's data.</summary>
        public static IBlobCache UserAccount
        {
            get
            {
                lock (_lock)
                    return _userAccount ??= new SqliteBlobCache(Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                        ApplicationName ?? "Akavache", "BlobCache", "userblobs.db"));
            }
        }
    }
}
