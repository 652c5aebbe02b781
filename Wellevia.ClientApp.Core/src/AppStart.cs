using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Billing;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Update;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Core
{
    public partial class AppStart : AsyncAppStart
    {
        /// <summary>
        /// The CMS keeps one settings document per platform; this client asks for the Mac one.
        /// </summary>
        private const string CmsPlatform = "mac";

        private readonly IMvxNavigationService _navigationService;
        private readonly ITokenStorage _tokenStorage;
        private readonly IAppSettingsService _appSettingsService;
        private readonly IAppVersion _appVersion;
        private readonly IPlatformInvoke<ICmsApi> _cms;
        private readonly ICryptoService _cryptoService;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IDeviceSettings _deviceSettings;

        public AppStart(IMvxApplication application, IMvxNavigationService navigationService, IMvxLogProvider logProvider,
            ITokenStorage tokenStorage, IAppSettingsService appSettingsService, IAppVersion appVersion, IPlatformInvoke<ICmsApi> cms,
            ICryptoService cryptoService, IUserProfileManager userProfileManager, IDeviceSettings deviceSettings) : base(application)
        {
            _navigationService = navigationService;
            _tokenStorage = tokenStorage;
            _appSettingsService = appSettingsService;
            _appVersion = appVersion;
            _cms = cms;
            _cryptoService = cryptoService;
            _userProfileManager = userProfileManager;
            _deviceSettings = deviceSettings;
            Logger = logProvider.GetLogFor<AppStart>();

            _navigationService.AfterNavigate += NavigationService_AfterNavigate;
            _navigationService.AfterChangePresentation += NavigationService_AfterChangePresentation;
            _navigationService.AfterClose += NavigationService_AfterClose;
        }

        private IMvxLog Logger { get; }

        /// <summary>
        /// Loads the CMS app settings, shows the update gate when the running version is too old,
        /// then the first screen: the discover screen when a token is stored, else the sign-in.
        /// </summary>
        protected override async Task RunStartAsync(object hint = null)
        {
            Logger.Info($"App start, version {_appVersion.Version} ({_appVersion.Build})");
            await _cryptoService.InitCryptoKey();

            CmsSettings settings = null;
            try
            {
                settings = await _cms.Invoke(api => api.AppSettings(CmsPlatform, _appVersion.Version));
                _appSettingsService.InitAppSettings(settings);
            }
            catch (Exception ex)
            {
                // Without the settings the app starts with its defaults and no update gate.
                Logger.Warn("Loading the app settings failed: {0}", ex.Message);
            }

            var lastVersion = settings?.LastVersion;
            if (lastVersion != null)
            {
                if (lastVersion.ForceUpdate)
                {
                    Logger.Info($"Force update to {lastVersion.Version}");
                    // The result comes back only when the update is skipped, which a forced update
                    // does not allow, so the app stays on this screen.
                    await _navigationService.Navigate<ForceUpdateViewModel, CmsSettings, bool>(settings);
                    return;
                }

                if (Version.TryParse(lastVersion.Version, out var latest) && Version.TryParse(_appVersion.Version, out var current) && current < latest
                    && _deviceSettings.VersionSkipped != lastVersion.Version)
                {
                    Logger.Info($"Soft update to {lastVersion.Version}");
                    // The update screen offers Skip when the update is not forced; skipping goes on to the first screen,
                    // and this version is not offered again.
                    await _navigationService.Navigate<ForceUpdateViewModel, CmsSettings, bool>(settings);
                    _deviceSettings.VersionSkipped = lastVersion.Version;
                }
            }

            var tokenData = await _tokenStorage.Get();
            if (tokenData == null)
            {
                // The e-mail sign-in opens over the sign-in step with the providers and the way to
                // sign up; its Back (and that of an e-mail sign-in the step opens) leads to the step.
                await _navigationService.Navigate<LoginStepAppleViewModel, LoginParams>(new LoginParams { Flags = LoginFlags.CanNavigateBack });
                await _navigationService.Navigate<CustomLoginViewModel, LoginParams>(new LoginParams { Flags = LoginFlags.CanNavigateBack });
            }
            else
            {
                await _cryptoService.InitUserKey(_userProfileManager.Profile?.UserId);
                await _navigationService.Navigate<MainViewModel>();
            }
        }

        /// <summary>
        /// Only view models marked with PublicViewModelAttribute, including through inheritance,
        /// are logged, so other screens never appear in the log.
        /// </summary>
        private void NavigationService_AfterNavigate(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            // e.ViewModel is dereferenced without a null check here, while the log line below uses
            // "?.".
            if (e.ViewModel.GetType().GetCustomAttributes(typeof(PublicViewModelAttribute), true).Length > 0)
            {
                Logger.Info($"Navigate: {e.ViewModel?.GetType()?.FullName}");
            }
        }

        private void NavigationService_AfterChangePresentation(object sender, MvvmCross.Navigation.EventArguments.ChangePresentationEventArgs e)
        {
            // With a null ViewModel the comparison is against null, which is false, so nothing is
            // logged.
            if (e.ViewModel?.GetType().GetCustomAttributes(typeof(PublicViewModelAttribute), true).Length > 0)
            {
                Logger.Info($"Change Presentation: {e.ViewModel?.GetType()?.FullName}");
            }
        }

        private void NavigationService_AfterClose(object sender, MvvmCross.Navigation.EventArguments.IMvxNavigateEventArgs e)
        {
            if (e.ViewModel.GetType().GetCustomAttributes(typeof(PublicViewModelAttribute), true).Length > 0)
            {
                Logger.Info($"Close: {e.ViewModel?.GetType()?.FullName}");
            }
        }
    }
}
