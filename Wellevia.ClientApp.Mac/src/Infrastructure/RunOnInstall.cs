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
   
            AppLinkModel remoteInfoModel = null;
            var appLinkService = Mvx.IoCProvider.Resolve<IPlatformInvoke<IAppLinkApi>>();
            // The device's details (its id, as the profile sends it, and its name): the link service
            // matches the caller to the link that led to this install.
            var device = Mvx.IoCProvider.Resolve<IDeviceInfoService>();
            var context = new RemoteInfoModel { Extra = new Dictionary<string, string> { ["clientToken"] = device.GetDeviceId(), ["deviceName"] = device.GetDeviceName() } };

            // Asked at an install's first start.
            if (_deviceSettings.IsFirstRun)
            {
                try
                {
                    // Asks for the link attributed to this device; a failed request throws.
                    remoteInfoModel = await appLinkService.Invoke(api => api.Attribute(context));
                }
                catch (Exception e)
                {
                    _logger.Fatal(e, $"Failed to invoke AppLink reverse lookup");
                    // A lookup failure is logged and rethrown, so startup fails instead of falling
                    // back to the dashboard.
                    throw;
                }

                // Only a found model marks the cached lookup complete and leads to the linked
                // screen.
                if (remoteInfoModel?.Url != null)
                    await Complete();
            }
            
            // With no link, or no model found, the first screen stays as the app start chose it.
            return new StartupContext()
            {
                Uri = remoteInfoModel?.Url
            };

            async Task Complete()
            {
                await _apiCacheService.Invalidate<AppLinkModel>();
                var link = await Mvx.IoCProvider.Resolve<IUrlLinkParser>().GetNavLinkAsync(remoteInfoModel.Url);
                await Mvx.IoCProvider.Resolve<IMvxNavigationService>().NavigateToLink(link);
            }
        }
    }
}
