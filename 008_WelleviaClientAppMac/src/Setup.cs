using System;
using System.Collections.Generic;
using MvvmCross.Platforms.Mac.Core;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Mac.Services.LocalFileStorage;
using Wellevia.ClientApp.MVVMCross.FilePicker;
using Wellevia.ClientApp.MVVMCross.Converters;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.ApiClients;
using Wellevia.ClientApp.Mac.ScoreViewer.Services.PDFSon;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Mac.Services;
using MvvmCross.Plugin.PictureChooser;
using Wellevia.ClientApp.Core.Validation.Provider;
using Wellevia.ClientApp.Core.UI;
using Wellevia.ClientApp.Mac.Services.Share;
using Wellevia.ClientApp.Mac.Services.Notification;
using Wellevia.ClientApp.Mac.Services.Filepicker;
using Wellevia.ClientApp.Mac.Services.DeviceInfo;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.Mac.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.Mac.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.Mac.Services.FavoritesSynchronizationService;
using Wellevia.ClientApp.Core.Infrastructure.Permissions;
using System.Net.Http;
using Wellevia.ClientApp.Core.Models.Shared;
using Wellevia.ClientApp.Core;
using Serilog;
using Serilog.Core;
using Wellevia.ClientApp.Core.Managers;
using Wellevia.ClientApp.Mac.Managers;
using Wellevia.ClientApp.Mac.Services.UserProfile;
using System.Net.Security;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ClientApi;
using Wellevia.ClientApp.Core.ServiceClients;
using Wellevia.ClientApp.ScoreViewer.TouchTracking.AnnotationViewer;
using Wellevia.ClientApp.Core.ViewModels.ScoreViewer.Annotation;
using Wellevia.ClientApp.Core.Infrastructure.oneSignal;
using Wellevia.ClientApp.Model.Models.Notification;
using Wellevia.ClientApp.Core.Infrastructure.oneSignal.Options;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Core.Infrastructure.Piano;
using Wellevia.ClientApp.Mac.Services.Piano;
using Wellevia.ClientApp.ScoreViewer.Models;
using MvvmCross.Plugin.Visibility.Platform;
using Wellevia.ClientApp.Core.ViewModels.Dashboard;
using Wellevia.ClientApp.Mac.Services.PasteboardService;
using Wellevia.ClientApp.Core.Services.Pasteboard;
using Wellevia.ClientApp.MVVMCross.Value;
using FFImageLoading.Cross;
using FFImageLoading.Config;
using FFImageLoading.Platform;
using FFImageLoading.Transformations;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Visibility;
using Wellevia.ClientApp.Core.ViewModels.Script;

namespace Wellevia.ClientApp.Mac
{
    public class Setup : MvxMacSetup<Core.App>
    {
		/// <summary>
		/// Reads the address from user defaults on every access; new Uri throws if the stored value
		/// is null or not an absolute URI.
		/// </summary>
		public string ApiUrl
		{
			get
			{
				return Utils.UserDefaults[UserDefaultsKey.ApiUrl];
            }
        }

        public string IdentityServerUrl
        {
            get
            {
                return Utils.UserDefaults[UserDefaultsKey.IdentityServerUrl];
            }
        }

        public string PrintUrl
        {
            get
            {
                return Utils.UserDefaults[UserDefaultsKey.PrintUrl];
            }
        }

        public string OneSignalUrl
        {
            get
            {
                return Utils.UserDefaults[UserDefaultsKey.OneSignalUrl];
            }
        }


        /// <summary>
        /// Runs before the other setup steps, so every HTTP request made later gets the timeout
        /// hook.
        /// </summary>
        protected override void InitializeFirstChance()
		{
            CrossPlatformHTTPRequestHandlerConfig.OnHTTPRequestCreated = CrossPlatformHTTPRequestHandlerTimoutSetup.OnHTTPRequestCreated;
        }

		/// <summary>
		/// Sets up logging and then registers services; types resolved later depend on these
		/// registrations.
		/// </summary>
		protected override void InitializeLastChance()
		{

            var loggerConfiguration = new LoggerConfiguration();

            // Writes debug-level and higher to a file under LogPath that rolls daily, with the
            // date in the file name.
            loggerConfiguration
                .MinimumLevel.Debug()
                .WriteTo.RollingFile((Core.Infrastructure.Constants.LogPath + "/log-{Date}.txt"));

            Logger logger = loggerConfiguration.CreateLogger();
            // The list is handed to the exception handler while still empty and filled after
            // ApplicationService.Setup, so the handler sees the version once the assembly is
            // known.
            var tAppVersions = new List<AppVersion>();
            var uiInternalExceptionResolver = new UiInternalExceptionResolver(new UiExceptionHandler(null, tAppVersions));

			ApplicationService.Setup(logger, Const.AppType.MacOsApp, uiInternalExceptionResolver);

            tAppVersions.Add(new AppVersion(ApplicationService.ApplicationAssembly));

            // Registers the static Log.Logger, not the local logger built above; the two match
            // only if ApplicationService.Setup assigns it.
            MvxIoCProvider.Instance.RegisterSingleton(Log.Logger);
            MvxIoCProvider.Instance.RegisterType<IExceptionReporter, ExceptionReporter>();
            MvxIoCProvider.Instance.RegisterType<ISmallBlobCacheProvider, SmallBlobCacheProvider>();
            MvxIoCProvider.Instance.RegisterType<IHubService, HubService>();
            MvxIoCProvider.Instance.RegisterType<ICrossPlatformHttpService, CrossPlatformHttpService>();
            MvxIoCProvider.Instance.RegisterType<ISynchronizationService, FavoritesSynchronizationService>();
            MvxIoCProvider.Instance.RegisterType<ISubscriptionService, SubscriptionService>();
            MvxIoCProvider.Instance.RegisterType<ILibraryService, LibraryService>();
            MvxIoCProvider.Instance.RegisterType<IDownloadService, DownloadService>();
            MvxIoCProvider.Instance.RegisterType<ICacheService, CacheService>();
            MvxIoCProvider.Instance.RegisterType<IApiService, ApiService>();
            MvxIoCProvider.Instance.RegisterType<IContentService, ContentService>();
            MvxIoCProvider.Instance.RegisterType<ISearchService, SearchService>();
            MvxIoCProvider.Instance.RegisterType<IPrintService, HubService>();
            MvxIoCProvider.Instance.RegisterType<IUtilities, Utilities>();
            MvxIoCProvider.Instance.RegisterType<IFilterStatus, FilterStatus>();
            MvxIoCProvider.Instance.RegisterType<IViewTextResizeService, ViewTextResizeService>();
            MvxIoCProvider.Instance.RegisterType<IScoreService, ScoreService>();
            MvxIoCProvider.Instance.RegisterType<IChecksum, Checksum>();
            MvxIoCProvider.Instance.RegisterType<IExtendedTouchService, ExtendedTouchService>();

            // Three lazy singletons are registered for the same HttpClient type; each registration
            // replaces the one before, so resolving HttpClient yields the print client, not the
            // API client.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<HttpClient>(() =>
            {
                var platformClient = CrossPlatformHttpProvider.CreateClient();

                platformClient.BaseAddress = new Uri(ApiUrl);

                return platformClient;
            });

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<HttpClient>(() =>
            {
                var identityAuthorizedClient = CrossPlatformHttpProvider.CreateClient();

                identityAuthorizedClient.BaseAddress = new Uri(IdentityServerUrl);

                return identityAuthorizedClient;
            });

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<HttpClient>(() =>
            {
                var printClient = CrossPlatformHttpProvider.CreateClient();

                printClient.BaseAddress = new Uri(PrintUrl);

                return printClient;
            });

			// Cache database path: the Caches folder plus "/ApiStoreContent/Caches/records.db3".
			MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IFileStorage>(() =>
			{
				var filesStorage = new FileStorage();

				return filesStorage.CreateFileStorage(new FilestorageConfig
				{
					Path = string.Format("{0}{1}/Caches/records.db3", Utilities.Caches, "/ApiStoreContent"),
                    WithBackup = true
				});
			});

            // Runs when IFileStorage is registered, after the registration above, and calls
            // Create(1); as an async callback, failures are not seen by this setup.
            MvxIoCProvider.Instance.CallbackWhenRegistered<IFileStorage>(async storage =>
            {
				await storage.Create(1);
            });

            // These two clients each get their own HttpClient with ApiUrl as base, separate from
            // the shared HttpClient singleton.
            MvxIoCProvider.Instance.RegisterSingleton<IMarkupApi>(() => 
            {
                var httpClient = CrossPlatformHttpProvider.CreateClient();

                httpClient.BaseAddress = new Uri(ApiUrl);

                return new MarkupApi(httpClient);
            });

            MvxIoCProvider.Instance.RegisterSingleton<ICmsApi>(() => 
            {
                var httpClient = CrossPlatformHttpProvider.CreateClient();

                httpClient.BaseAddress = new Uri(ApiUrl);

                return new CmsApi(httpClient);
            });

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IValidationProvider>(() => new ValidationProvider());
            // ContentProvider gets whichever HttpClient is registered last when it is first
            // resolved.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IContentProvider>(() => new ContentProvider(MvxIoCProvider.Instance.Resolve<HttpClient>()));

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IImageService>(() => new ImageService());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IMvxPictureChooserTask>(() => new MvxPictureChooserTask());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IShareProvider>(() => new ShareProvider());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IFilePicker>(() => new FilePicker());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IScreenInfo>(() => new ScreenInfo());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<INotificationService>(() => new NotificationService());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDeviceInfoService>(() => new DeviceInfoService());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IUserProfileManager>(() => new UserProfileManager());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IScreenshotInfoManager>(() => new ScreenshotInfoManager());

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPasteboardService>(() => new PasteboardService());
		}

		public Setup() 
        { 

        }
    }
}
