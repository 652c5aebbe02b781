using System;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Plugin.Color.Platforms.Mac;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.ExceptionHandling;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Infrastructure.Helpers;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Base;
using Wellevia.ClientApp.Core.Services.Caching;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Platform.Contracts.AppLinks;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// At startup, resolves an incoming app link to a work and chooses the first screen from the
    /// result.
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

        public async Task<StartupContext> InitializeAsync(StartupContext context)
        {
            _logger.Info($"[INIT] MacStartup Started");
   
            RemoteInfoModel remoteInfoModel = null;
            var appLinkService = PlatformInvoke<IAppLinkApi>.Client;

            if (context.AppLink != null)
            {
                try
                {
                    // Reads the "wid" property of the link; throws if it is missing.
                    remoteInfoModel = await appLinkService.GetRemoteInfoModel(context.AppLink.Props["wid"]);
                }
                catch (Exception e)
                {
                    _logger.Fatal(e, $"Failed to invoke AppLink reverse lookup");
                    // A lookup failure is logged and rethrown, so startup fails instead of falling
                    // back to the dashboard.
                    throw;
                }

                // Only a found model marks the cached lookup complete and leads to the composition
                // screen.
                if (remoteInfoModel != null)
                    Complete();
            }
            
            // With no link, or no model found, this opens the dashboard with no view model
            // request.
            return new StartupContext()
            {
                NavMasterState = NavStates.Main,
                MasterState = remoteInfoModel != null ? MasterStates.ExternalAppLink : MasterStates.DashBoard,
                ViewModelRequest = remoteInfoModel != null ?  (IMvxViewModelRequest)new CompositionViewModelRequest(remoteInfoModel.WorkId)
                {
                    AppLinkRemoteInfoModel = remoteInfoModel
                } : null
            };

            void Complete()
            {
                _apiCacheService.Complete($"GetRemoteInfo_{context.AppLink.Props["wid"]}");
            }
        }
    }
}
