using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Logger
{
    public class LogProvider : IMvxLogProvider
    {
        /// <summary>
        /// Both arguments are accepted here but are not used by the constructor body.
        /// </summary>
        public LogProvider(IAppVersion appVersion, PlatformSettings platformSettings)
        {
        }
    }
}
