/*
 * Gives the tutorial code the app version, read from IAppVersion on each access, and a fixed Mac
 * platform value.
 */
using Foundation;
using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class TutorialPlatformService : ITutorialPlatformService
    {
        private readonly IAppVersion _appVersion;

        public TutorialPlatformService(IAppVersion appVersion)
        {
            _appVersion = appVersion;
        }

        public string Version => _appVersion.Version;
        public TutorialPlatform Platform => TutorialPlatform.Mac;
    }
}
