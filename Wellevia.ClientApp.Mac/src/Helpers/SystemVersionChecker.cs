/*
 * Compares the OS version that Environment.OSVersion reports against fixed macOS release numbers,
 * reading it anew on every get.
 */
using System;

namespace Wellevia.ClientApp.Mac.Helpers
{
    public static class SystemVersionChecker
    {
        public static bool IsGreaterOrEqualThanMojave
        {
            get
            {
                return Environment.OSVersion.Version >= new Version(10, 14);
            }

        }

        public static bool IsGreaterOrEqualThanCatalina
        {
            get
            {
                return Environment.OSVersion.Version >= new Version(10, 15);
            }
        }

        public static bool IsGreaterOrEqualThanBigSur
        {
            get
            {
                // The bound is 11.1, so a system reporting 11.0 counts as below it.
                return Environment.OSVersion.Version >= new Version(11, 1);
            }
        }
    }
}
