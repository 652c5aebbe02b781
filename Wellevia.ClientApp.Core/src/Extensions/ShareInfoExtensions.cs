/*
 * Holds a class-wide log. Because the static field reads the lazy value, the MvvmCross container
 * resolves the log provider as soon as the type first initializes, so the provider must be
 * registered by then.
 */
using System;
using Wellevia.Platform.Contracts.Profiles;
using MvvmCross;
using MvvmCross.Logging;

namespace Wellevia.ClientApp.Core.Extensions
{
    public static class ShareInfoExtensions
    {
        #region Fields

        private static Lazy<IMvxLog> _logger = new Lazy<IMvxLog>(() => Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor(nameof(ShareInfoExtensions)), true);
        private static IMvxLog _log = _logger.Value;

        #endregion
    }
}
