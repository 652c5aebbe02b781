/*
 * Configures the macOS MvvmCross app that runs Core.App: it sets up file logging, fills the
 * MvvmCross IoC container with the platform, core and score viewer services, creates the view
 * presenter, and adds custom binding targets and default binding names for AppKit views. Service
 * URLs are read from NSUserDefaults each time a property is accessed. Most registrations are lazy,
 * so a factory runs, and reads its URL, only on first resolve. Registration order therefore
 * matters less than the rule that a type's dependencies must be registered before it is first
 * resolved.
 */
using System;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using System.Linq;
using System.Collections.Generic;
using MvvmCross.Platforms.Mac.Core;
using MvvmCross.Platforms.Mac.Presenters;
using Wellevia.ClientApp.Mac.Navigation;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Mac.Services;
using MvvmCross.Plugin.PictureChooser;
using Wellevia.ClientApp.Core.Validation.Provider;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using System.Net.Http;
using Refit;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Validation.Provider.Impl;
using Wellevia.ClientApp.Mac.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Wellevia.ClientApp.ScoreViewer.Utils;
using Wellevia.ClientApp.Core.Factory;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Core.Services.Essentials;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.PhoneVerification;
using Wellevia.ClientApp.Core.Services.Tracking;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using AppKit;
using Foundation;
using MvvmCross.Binding.Bindings.Target.Construction;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Core;
using Serilog;
using Serilog.Core;
using System.Net.Security;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.ScoreViewer.Models;
using FFImageLoading.Transformations;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Visibility;

namespace Wellevia.ClientApp.Mac
{
    /// <summary>
    /// The generic argument is the shared application class; MvvmCross calls the overrides below
    /// while it starts, with InitializeLastChance running after its own default registrations.
    /// </summary>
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
				// StringForKey returns null when no value is stored under the key, and nothing
				// here substitutes a default.
				return NSUserDefaults.StandardUserDefaults.StringForKey(UserDefaultsKey.ApiUrl);
            }
        }

        /// <summary>
        /// Used by plain string concatenation with "connect/", so the stored value needs a trailing
        /// slash: a value ending in "/id/" gives "/id/connect/", while one ending in "/id" gives
        /// "/idconnect/".
        /// </summary>
        public string IdentityServerUrl
        {
            get
            {
                return NSUserDefaults.StandardUserDefaults.StringForKey(UserDefaultsKey.IdentityServerUrl);
            }
        }

        /// <summary>
        /// Read twice below, as the base address of one HttpClient and as the argument of
        /// PrintApiSettings.
        /// </summary>
        public string PrintUrl
        {
            get
            {
                return NSUserDefaults.StandardUserDefaults.StringForKey(UserDefaultsKey.PrintUrl);
            }
        }

        public string OneSignalUrl
        {
            get
            {
                return NSUserDefaults.StandardUserDefaults.StringForKey(UserDefaultsKey.OneSignalUrl);
            }
        }


		/// <summary>
		/// Sets up logging and then registers services; types resolved later depend on these
		/// registrations.
		/// </summary>
		protected override void InitializeLastChance()
		{

            // Logging is configured first so that services built later can log through the static
            // Log or the registered logger.
            var loggerConfiguration = new LoggerConfiguration();

            // Writes debug-level and higher to a file under LogPath that rolls daily, with the
            // date in the file name.
            loggerConfiguration
                .MinimumLevel.Debug()
                .WriteTo.RollingFile((EnvHelper.LogPath + "/log-{Date}.txt"));

            // CreateLogger builds the pipeline once; assigning it to Log.Logger routes every
            // static Log call in the app to the rolling file.
            Serilog.Core.Logger logger = loggerConfiguration.CreateLogger();
            Log.Logger = logger;

            // Log.Logger has the static type ILogger, so that is the type registered and the type
            // constructors must ask for.
            MvxIoCProvider.Instance.RegisterSingleton(Log.Logger);
            // Registered under the static type of Value as one shared instance, not as a factory.
            MvxIoCProvider.Instance.RegisterSingleton(MacPlatformSettings.Value);
            // The Prod links are registered as the only AppLinks instance, so every resolve
            // returns them.
            MvxIoCProvider.Instance.RegisterSingleton(AppLinks.Prod);
            // IoCConstruct fills HubService's constructor from the container, and then Init gets
            // ApiUrl with every trailing slash removed, e.g. "…/api//" becomes "…/api". This runs
            // on the first IHubService resolve, and a null ApiUrl throws at TrimEnd.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IHubService>(() => { var hub = (HubService)MvxIoCProvider.Instance.IoCConstruct(typeof(HubService)); hub.Init(ApiUrl.TrimEnd('/')); return hub; });
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ILibraryService, LibraryService>();
            // RegisterType builds a new PrintService on each resolve, unlike the singletons around
            // it.
            MvxIoCProvider.Instance.RegisterType<IPrintService, PrintService>();

            // Three lazy singletons are registered for the same HttpClient type; each registration
            // replaces the one before, so resolving HttpClient yields the print client, not the
            // API client.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<HttpClient>(() =>
            {
                var platformClient = new HttpClient();

                // The Uri is built only when this factory runs, so a missing or relative ApiUrl
                // throws at resolve time, not during setup.
                platformClient.BaseAddress = new Uri(ApiUrl);

                return platformClient;
            });

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<HttpClient>(() =>
            {
                var identityAuthorizedClient = new HttpClient();

                // Same pattern as above, but based on IdentityServerUrl.
                identityAuthorizedClient.BaseAddress = new Uri(IdentityServerUrl);

                return identityAuthorizedClient;
            });

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<HttpClient>(() =>
            {
                var printClient = new HttpClient();

                // PrintUrl is read when the client is first built; later changes to the user
                // default do not reach this instance.
                printClient.BaseAddress = new Uri(PrintUrl);

                return printClient;
            });

			MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IFileStorage>(() =>
			{
				// FileStorage is built without arguments, so it takes nothing from the container.
				var filesStorage = new FileStorage();

				return filesStorage;
			});

            // Runs when IFileStorage is registered, after the registration above, and calls
            // Init; as an async callback, failures are not seen by this setup.
            MvxIoCProvider.Instance.CallbackWhenRegistered<IFileStorage>(async storage =>
            {
				// Init is awaited inside the callback, so code that resolves IFileStorage right
				// after registration may use it before Init has finished.
				await storage.Init();
            });

            // These two clients each get their own HttpClient with ApiUrl as base, separate from
            // the shared HttpClient singleton.
            MvxIoCProvider.Instance.RegisterSingleton<IMarkupApi>(() => 
            {
                // A fresh client per API keeps these two APIs apart from whichever HttpClient the
                // container resolves.
                var httpClient = new HttpClient();

                httpClient.BaseAddress = new Uri(ApiUrl);

                // Refit generates the IMarkupApi implementation, and the relative routes on its
                // methods are resolved against the BaseAddress set just above.
                return RestService.For<IMarkupApi>(httpClient);
            });

            MvxIoCProvider.Instance.RegisterSingleton<ICmsApi>(() => 
            {
                var httpClient = new HttpClient();

                httpClient.BaseAddress = new Uri(ApiUrl);

                return RestService.For<ICmsApi>(httpClient);
            });

            // App registers the Core's clients whose names end in "Api"; the authorized identity
            // client is the one that doesn't.
            typeof(IIdentityApiAuthorized).Assembly.CreatableTypes().EndingWith("ApiAuthorized").AsInterfaces().RegisterAsPlatformInvoke();
            // The score viewer's API clients, invoked like the Core's.
            typeof(KdaViewer.Api.IInstrument).Assembly.CreatableTypes().Where(t => t.Namespace == "KdaViewer.Api" || t.Namespace == typeof(ScoreViewer.KdaViewer.Api.IAnnotationSyncApi).Namespace).AsInterfaces().RegisterAsPlatformInvoke();

            // The five factories from here down construct their types directly with no container
            // dependencies.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IValidationProvider>(() => new ValidationProvider());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IContentProvider, ContentProvider>();

            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IImageService>(() => new ImageService());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IMvxPictureChooserTask>(() => new PictureChooser());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IShareProvider>(() => new ShareProvider());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IFilePicker>(() => new FilePicker());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IScreenInfo>(() => new ScreenInfo());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<INotificationService, NotificationService>();
            // No interface is given, so the service is registered, and must be resolved, by its
            // concrete type.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton(() => new Wellevia.Hwid.MacOS.MacOSIDService());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDeviceInfoService, DeviceInfoService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IUserProfileManager, UserProfileManager>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IScreenshotInfoManager, ScreenshotInfoManager>();

            // The platform side of the services that the core resolves.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ITokenStorage, TokenStorage>();
            // Takes the token storage from the container, so ITokenStorage, registered just above,
            // must be resolvable when this first runs.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<AuthenticationHandler>(() =>
                new AuthenticationHandler(MvxIoCProvider.Instance.Resolve<ITokenStorage>(), new AuthenticationSettings(IdentityServerUrl + "connect/")));
            // Both interfaces forward to the concrete AuthenticationHandler singleton, so handler
            // and token provider are one object sharing the same token state.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IAuthenticationHandler>(() => MvxIoCProvider.Instance.Resolve<AuthenticationHandler>());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IAccessTokenProvider>(() => MvxIoCProvider.Instance.Resolve<AuthenticationHandler>());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IAppVersion, MacAppVersion>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDeviceSettings, DeviceSettings>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ICryptoKeyStorage, CryptoKeyStorage>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ICryptoService, Infrastructure.CryptoService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDataFolder, DataFolder>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ScoreViewer.Shared.Interfaces.IIdentityService, ProfileIdentityService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IFileDelete, FileDelete>();
            // The factory runs on each resolve and asks IDataStoreFactory again, so each consumer
            // gets whatever store that factory returns at that moment.
            MvxIoCProvider.Instance.RegisterType<IInstrumentAnnotationDataStore>(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().GetDataStore<InstrumentAnnotationDataStore>());
            MvxIoCProvider.Instance.RegisterType<IInstrumentPageAnnotationDataStore>(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().GetDataStore<InstrumentPageAnnotationDataStore>());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IAnalyticsService, AnalyticsService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IBrowser, Browser>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ICountryIsoToLocalizedNameService, CountryIsoToLocalizedNameService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDefaultImagesProvider, DefaultImagesProvider>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDiskSpaceService, DiskSpaceService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IErrorTrackingService, MacErrorTrackingService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ILogCrawler, Logger.LogCrawler>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<INotifyPopupIconProvider, NotifyPopupIconProvider>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ITutorialPlatformService, TutorialPlatformService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IWebBrowserService, WebBrowserService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IWebPaymentService, WebPaymentService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPlatformConstants, PlatformConstants>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ICacheKeyGenerator, CacheKeyGenerator>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPdfRasterizeService, PdfRasterizerService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ISnapshotService, SnapshotService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ISkiaFontLoader, SkiaFontLoader>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ITrackingContext, TrackingContext>();

            // Core and score viewer parts that no naming convention registers.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ISyncProcess, SyncProcess>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ILogoutProcess, LogoutProcess>();
            // Registered by concrete type as one shared options object that all its consumers see.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton(() => new NavigatorPopupOptions());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IConnectivitySettings, Connectivity>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IImageDownloader, ImageDownloader>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IInstrumentNavLinkFactory, InstrumentNavLinkFactory>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IIpAddressTracker, IpAddressTracker>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IKdaItemDeleteService, KdaItemDeleteService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IKdaProcessor, KdaProcessor>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IKdaStoreItemFactory, KdaStoreItemFactory>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPhoneVerifier, PhoneVerifier>();
            // The settings capture PrintUrl at first resolve and keep that string afterwards.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPrintApiSettings>(() => new PrintApiSettings(PrintUrl));
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IScoreDiskCacheFactory, ScoreDiskCacheFactory>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IUrlLinkParser, UrlLinkParser>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IStartup, RunOnInstall>();
            // A transient registration, so each resolve yields a new view model.
            MvxIoCProvider.Instance.RegisterType<IRibbonViewModel, RibbonViewModel>();

            // The score viewer's loading services; the viewer's per-score parts are made with it.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDownloadReporting, DownloadReporting>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IErrorReporter, ErrorReporter>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPrintDatasourceFactory, PrintDatasourceFactory>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<Wellevia.ClientApp.ScoreViewer.KdaViewer.IBookmarkManager, Wellevia.ClientApp.ScoreViewer.KdaViewer.BookmarkManager>();
            // The annotation sync services (each over its entity's own API), and the import of annotations made elsewhere.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ISyncService<InstrumentAnnotationDto, Platform.Contracts.Profiles.InstrumentAnnotationModel, ISyncApi<Platform.Contracts.Profiles.InstrumentAnnotationModel>>>(() =>
                new SyncService<InstrumentAnnotationDto, Platform.Contracts.Profiles.InstrumentAnnotationModel, ISyncApi<Platform.Contracts.Profiles.InstrumentAnnotationModel>>(new PlatformInvoke<ISyncApi<Platform.Contracts.Profiles.InstrumentAnnotationModel>>(MvxIoCProvider.Instance.Resolve<IInstrumentAnnotationSyncApi>(), MvxIoCProvider.Instance.Resolve<Core.Services.Caching.IApiCacheService>())));
            // Same construction for page annotations, with its own sync API but the same cache
            // service.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ISyncService<InstrumentPageAnnotationDto, Platform.Contracts.Profiles.InstrumentPageAnnotationModel, ISyncApi<Platform.Contracts.Profiles.InstrumentPageAnnotationModel>>>(() =>
                new SyncService<InstrumentPageAnnotationDto, Platform.Contracts.Profiles.InstrumentPageAnnotationModel, ISyncApi<Platform.Contracts.Profiles.InstrumentPageAnnotationModel>>(new PlatformInvoke<ISyncApi<Platform.Contracts.Profiles.InstrumentPageAnnotationModel>>(MvxIoCProvider.Instance.Resolve<IInstrumentPageAnnotationSyncApi>(), MvxIoCProvider.Instance.Resolve<Core.Services.Caching.IApiCacheService>())));
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ScoreViewer.KdaViewer.IAnnotationImportService, ScoreViewer.KdaViewer.AnnotationImportService>();
            // A transient registration, so each resolve gives a separate score data source.
            MvxIoCProvider.Instance.RegisterType<IScoreDatasource, ScoreDatasource>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IKdaPageLoader, KdaPageLoader>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPageListSerializer, PageListSerializer>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPagesource, Pagesource>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ILocalUploadDataSource, LocalUploadDatasource>();
            // One KdaViewState instance is built here, and the two registrations after it return
            // that same instance, so view state and view mode always agree.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<KdaViewState>(() => new KdaViewState());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IKdaViewState>(() => MvxIoCProvider.Instance.Resolve<KdaViewState>());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IKdaViewMode>(() => MvxIoCProvider.Instance.Resolve<KdaViewState>());

            // The score page's parts: its services, the renderers it draws with, and the stores of its settings.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IContentBoundsService, ContentBoundsService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ScoreViewer.Services.Rendering.IPageLayoutManager, ScoreViewer.Services.Rendering.PageLayoutManager>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ScoreViewer.Rendering.IAnimationManager, ScoreViewer.Rendering.Animations.AnimationManager>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IPageLayoutHintService, PageLayoutHintService>();
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<IDynamicSymbolsService, DynamicSymbolsService>();
            // A transient registration, so each resolve yields a new draw element factory.
            MvxIoCProvider.Instance.RegisterType<IDrawElementFactory, DrawElementFactory>();
            // The score viewer's page (a Forms page on the Mac platform), the settings of the score it opens, and the
            // blocker of its window's capture.
            Xamarin.Forms.Forms.Init();
            // Forms.Init on the line above has to run before any Forms page exists, and here a new
            // ScorePage is made on each resolve, well after setup.
            MvxIoCProvider.Instance.RegisterType<Core.ViewModels.Navigator.IScorePage>(() => new ScoreViewer.Views.ScorePage());
            // Registered by concrete type, so consumers must resolve KdaSettings itself.
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton(() => new KdaSettings());
            MvxIoCProvider.Instance.LazyConstructAndRegisterSingleton<ScoreViewer.Services.ICaptureBlocker, Services.CaptureBlocker>();
            // Picks creatable types whose names end in "Renderer" and that sit exactly in the
            // IRenderer<> namespace, so types in sub-namespaces are left out. Each is registered
            // as itself and built anew on each resolve.
            foreach (var renderer in typeof(ScoreViewer.Rendering.Renderers.IRenderer<>).Assembly.CreatableTypes().EndingWith("Renderer").Where(t => t.Namespace == typeof(ScoreViewer.Rendering.Renderers.IRenderer<>).Namespace))
                MvxIoCProvider.Instance.RegisterType(renderer, renderer);
            // The registered type is inferred from the lambda's return type, and Get is called
            // again on every resolve.
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<PenSettingsDto>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<LayoutModeSettings>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<DynamicSymbolsSettings>());

            // The stores open the signed-in user's database on first use.
            MvxIoCProvider.Instance.RegisterType<IKdaItemDataStore>(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().GetDataStore<KdaItemDataStore>());
            // Like the stores above, each resolve goes back through IDataStoreFactory, so these
            // need that factory registered before first use.
            MvxIoCProvider.Instance.RegisterType<IPresetSymbolDataStore>(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().GetDataStore<PresetSymbolDataStore>());
            MvxIoCProvider.Instance.RegisterType<IUploadItemDataStore>(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().GetDataStore<UploadItemStore>());
            MvxIoCProvider.Instance.RegisterType<IUserProfileDataStore>(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().GetDataStore<UserProfileDataStore>());
            // Each of these settings and records is fetched from the data store factory on every
            // resolve, not cached by the container.
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<AppSyncInfo>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<KdaStoreItem>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<PresetSymbolStoreItem>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<PresetToolWindowSettings>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<PreviewTrackingDto>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<SyncInfo>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<TrackingDto>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<TransactionStoreItem>());
            MvxIoCProvider.Instance.RegisterType(() => MvxIoCProvider.Instance.Resolve<IDataStoreFactory>().Get<UserProfileEntry>());
		}

		/// <summary>
		/// The main window's views are shown with their back/forward history.
		/// </summary>
		protected override IMvxMacViewPresenter CreateViewPresenter() => new CustomViewPresenter(ApplicationDelegate);

		/// <summary>
		/// The popups bind a collection's items, a table's source and a view's colour by name.
		/// </summary>
		protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
			// The base call keeps MvvmCross's default target bindings; the custom ones below are
			// added after it.
			base.FillTargetFactories(registry);
			// The value only takes effect when the view's DataSource is that specific handler
			// type. With another data source the binding does nothing, and a value that is not
			// CollectionViewItems sets the source to null.
			registry.RegisterCustomBindingFactory<NSCollectionView>("CollectionSource", view => new SetterTargetBinding<NSCollectionView>(view,
				(target, value) => { if (target.DataSource is HorizontalCollectionViewDatasourceHandlingCollectionChanged source) source.CollectionSource = value as CollectionViewItems; }));
			// The bound value is a factory that gets the table and returns its source. A null or
			// wrongly typed value leaves the table with a null Source, and ReloadData runs in both
			// cases.
			registry.RegisterCustomBindingFactory<NSTableView>("TableSource", view => new SetterTargetBinding<NSTableView>(view,
				(target, value) => { target.Source = (value as Func<NSTableView, NSTableViewSource>)?.Invoke(target); target.ReloadData(); }));
			// A value that is not an NSColor sets the layer background to null rather than keeping
			// the old colour.
			registry.RegisterCustomBindingFactory<NSView>("BackgroundColor", view => new SetterTargetBinding<NSView>(view,
				(target, value) => target.LayerBackgroundColor = value as NSColor));
			// Tab selection uses its own binding class instead of a setter, which lets it handle
			// the tab view itself.
			registry.RegisterCustomBindingFactory<NSTabView>("SelectedTab", view => new Views.CustomControls.PresetSymbols.PresetSymbolTabViewTargetBinding(view));
		}

		/// <summary>
		/// A view with a command binds its command when a binding names no property (as do the views below).
		/// </summary>
		protected override void FillBindingNames(MvvmCross.Binding.BindingContext.IMvxBindingNameRegistry registry)
		{
			// The base defaults are kept; AddOrOverwrite then replaces any default name already
			// set for these types.
			base.FillBindingNames(registry);
			registry.AddOrOverwrite(typeof(Views.CustomControls.ViewWithCommand), nameof(Views.CustomControls.ViewWithCommand.Command));
			// A collection's data source binds its items, the preset symbol panel's tab view its tab.
			registry.AddOrOverwrite(typeof(TableSources.BaseCollectionViewDataSource<,>), "ItemsSource");
			// This matches the "SelectedTab" name registered as a custom target above, so a bare
			// binding on a tab view goes to that binding class.
			registry.AddOrOverwrite(typeof(NSTabView), "SelectedTab");
		}

		/// <summary>
		/// Nothing is initialised here; the setup work happens in the overrides that MvvmCross
		/// calls.
		/// </summary>
		public Setup() 
        { 

        }
    }
}
