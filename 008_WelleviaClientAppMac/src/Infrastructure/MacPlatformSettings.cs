using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public static class MacPlatformSettings
    {
        /// <summary>
        /// Never assigned here, so Value returns null.
        /// </summary>
        private static readonly PlatformSettings Settings;

        public static PlatformSettings Value => Settings;
    }
}
