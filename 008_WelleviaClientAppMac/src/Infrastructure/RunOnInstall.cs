using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.AppLinks;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// At startup, asks the server for the app link attributed to this install and opens the linked
    /// screen; the link's URL is handed back in the start context.
    /// </summary>
    public class RunOnInstall : IStartup
    {
        private readonly IDeviceSettings _deviceSettings;
        private readonly IMvxLog _logger;
        private readonly IApiCacheService _apiCacheService;


        public RunOnInstall(IDeviceSettings deviceSettings, IMvxLog logger, IApiCacheService apiCacheService)
        {
            _deviceSettings = deviceSettings;
            _logger = logger;
            _apiCacheService = apiCacheService;
        }

        public async Task<StartupContext> Run()
        {
            _logger.Info($"[INIT] MacStartup Started");
   
            AppLinkModel appLink = null;
            var appLinkService = Mvx.IoCProvider.Resolve<IPlatformInvoke<IAppLinkApi>>();
            // The device's details: the server matches them to the link that led to this install.
            var remoteInfoModel = new RemoteInfoModel { Extra = new Dictionary<string, string> { ["clientToken"] = _deviceSettings.DeviceToken } };

            if (_deviceSettings.DeviceToken != null)
            {
                try
                {
                    appLink = await appLinkService.Invoke(api => api.Attribute(remoteInfoModel));
                }
                catch (Exception e)
                {
                    _logger.Fatal($"Failed to invoke AppLink reverse lookup", e);
                    // A lookup failure is logged and rethrown, so startup fails instead of falling
                    // back to the dashboard.
                    throw;
                }

                // Only a found link drops the cached lookups and leads to the linked screen.
                if (appLink?.Url != null)
                    await Complete();
            }
            
            // With no link found, the first screen stays as the app start chose it.
            return new StartupContext()
            {
                Uri = appLink?.Url
            };

            async Task Complete()
            {
                await _apiCacheService.Invalidate<AppLinkModel>();
                var link = await Mvx.IoCProvider.Resolve<IUrlLinkParser>().GetNavLinkAsync(appLink.Url);
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(link);
            }
        }
    }
}
