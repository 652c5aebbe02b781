using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Commands;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Account;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Services.Logging;
using Wellevia.ClientApp.Core.Services.Memory;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Account;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Teacher;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Wellevia.ClientApp.Services.Audio;
using Wellevia.ClientApp.ViewModels.Core.ViewModels.MyLibrary;
using Wellevia.ClientApp.ViewModels.Teacher.Dashboard;
using Wellevia.ClientApp.ViewModels.Teacher.Screens;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Blank;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.CaseStudy;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.Concert;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.LibraryItem;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.LibraryItemGroup;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.MyPerformanceItem;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.MyScoreAreaItem;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.Others;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.Playlist;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.ScoreItem;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Content.SuggestedPerformanceItem;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.MyPerformance;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.MyScore;
using Wellevia.ClientApp.ViewModels.Teacher.Screens.Notation;
using Wellevia.Shared;
using Polly;
using System;
using System.Linq;
using Wellevia.ClientApp.Core.ApiClient.Apis;
using Wellevia.ClientApp.Core.ApiClient.Exceptions;
using Wellevia.ClientApp.Core.Logging;
using Wellevia.ClientApp.Core.Localization;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Provider.Impl;

namespace Wellevia.ClientApp.Core
{
    public partial class App : MvxApplication
    {
        /// <summary>
        /// Order matters here. Services resolved further down, such as ILoggerFactory, IMessenger
        /// and IKdaViewState, must already be registered when their lines run.
        /// </summary>
        public override void Initialize()
        {
            // Every creatable type whose name ends in "Api" is registered against its interfaces,
            // so a new API class is picked up without an explicit line.
            CreatableTypes().EndingWith("Api").AsInterfaces().RegisterAsPlatformInvoke();

            RegisterSingleton<IExceptionFormatter, ExceptionFormatter>();
            RegisterSingleton<IValueFormatterService, ValueFormatterService>();
            RegisterSingleton<IAppVersion, AppVersion>();
            RegisterSingleton<IMultiControllerStateInterpreter, MultiControllerStateInterpreter>();
            RegisterSingleton<IPageNumberNormalizer, PageNumberNormalizer>();
            RegisterSingleton<IScreenBrightnessController, ScreenBrightnessController>();
            RegisterSingleton<IPresetSymbolService, PresetSymbolService>();
            RegisterSingleton<IMessenger, Messenger>();

            // The factories are built once and captured by the lambdas, so every resolve returns
            // the same instance.
            var dataStoreFactory = new DataStoreFactory();
            var serviceFactory = new ServiceTrackingFactory();
            var multiloginServiceFactory = new MultiLoginServiceFactory();
            RegisterSingleton<IDataStoreFactory>(() => dataStoreFactory);
            RegisterSingleton<IServiceTrackingFactory>(() => serviceFactory);
            RegisterSingleton<IMultiLoginServiceFactory>(() => multiloginServiceFactory);
            // Resolves the logger factory right away, so ILoggerFactory must be registered before
            // Initialize runs or this throws.
            RegisterSingleton(Mvx.IoCProvider.Resolve<ILoggerFactory>().CreateLogger());

            // The static factory looks up IKdaViewState on each call, so the result depends on
            // whatever registration is current at that moment.
            KdaViewState.ScoreContainerFactory = () => Mvx.IoCProvider.Resolve<IKdaViewState>() as IScoreContainer;

            // The "as" casts give null when the registered IKdaViewState does not implement the
            // target interface, and that null is what the scope then hands out.
            RegisterScoped(() => Mvx.IoCProvider.Resolve<IKdaViewState>() as IScoreContainer);
            RegisterScoped(() => Mvx.IoCProvider.Resolve<IKdaViewState>() as IScoreStringsExecutor);

            RegisterScoped<ILibraryService, LibraryService>();
            RegisterScoped<IPlayStateService, PlayStateService>();
            RegisterScoped<IContentViewModelFactory, ContentViewModelFactory>();
            RegisterScoped<ILibraryMusicProviderFactory, LibraryMusicProviderFactory>();
            RegisterScoped<ILibraryPlaylistsProviderFactory, LibraryPlaylistsProviderFactory>();
            RegisterScoped<IContextMenuProviderFactory, ContextMenuProviderFactory>();
            RegisterScoped<ICommandsProviderFactory, CommandsProviderFactory>();
            RegisterScoped<IContextMenuItemsFactory, ContextMenuItemsFactory>();
            RegisterScoped<ISortMenuProviderFactory, SortMenuProviderFactory>();
            RegisterScoped<IMyLibraryMenuItemProvider, MyLibraryMenuItemProvider>();
            RegisterScoped<ITutorialPreferenceManager, TutorialPreferenceManager>();
            RegisterScoped<IContentLoader, ContentLoader>();

            RegisterScoped<INotationActualStateProvider, NotationActualStateProvider>();
            RegisterScoped<INotationSharedViewModel, NotationSharedViewModel>();
            RegisterScoped<IRemoteRecordingService, RemoteRecordingService>();

            RegisterScoped<IMustSaveHelper, MustSaveHelper>();
            RegisterScoped<ILevelHelper, LevelHelper>();
            RegisterScoped<ILevelRecommendationService, LevelRecommendationService>();
            RegisterScoped<IKdaViewerStatusChangesPublisher, KdaViewerStatusChangesPublisher>();
            RegisterScoped<IContentTracker, ContentTracker>();
            RegisterScoped<ILibraryContentLoader, LibraryContentLoader>();
            RegisterScoped<IMyLibraryService, MyLibraryService>();
            RegisterScoped<ITocFragmentHelper, TocFragmentHelper>();
            RegisterScoped<IUserProfileManager, UserProfileManager>();
            RegisterScoped<IUserCommentService, UserCommentService>();
            RegisterScoped<IDescribeMyPlayingProvider, DescribeMyPlayingProvider>();
            RegisterScoped<IDescribeMyPlayingCommandsProvider, DescribeMyPlayingCommandsProvider>();
            RegisterScoped<IDescribePlayerProvider, DescribePlayerProvider>();
            RegisterScoped<IDescribePlayerCommandsProvider, DescribePlayerCommandsProvider>();
            RegisterScoped<IScoreUploadService, ScoreUploadService>();
            RegisterScoped<IUserScoreUploadService, UserScoreUploadService>();
            RegisterScoped<IMixerCommandsService, MixerCommandsService>();
            RegisterScoped<IAudioFileImporter, AudioFileImporter>();
            RegisterScoped<IManagedContentProviderService, ManagedContentProviderService>();
            RegisterScoped<IManagedContentMusicProviderFactory, ManagedContentMusicProviderFactory>();
            RegisterScoped<IManagedContentPlaylistsProviderFactory, ManagedContentPlaylistsProviderFactory>();
            RegisterScoped<IKdaActiveRepeatsCommandRunner, KdaActiveRepeatsCommandRunner>();
            RegisterScoped<IFeedbackLinksService, FeedbackLinksService>();
            RegisterScoped<ITeacherAnalyticsService, TeacherAnalyticsService>();

            RegisterScoped<IFileService, FileService>();
            RegisterScoped<IGzipCompressor, GzipCompressor>();
            RegisterScoped<ITitleFormatProvider, TitleFormatProvider>();
            RegisterScoped<IUrlResolver, UrlResolver>();

            RegisterScoped<ISignInService, SignInService>();
            RegisterScoped<IAppLambdaService, AppLambdaService>();
            RegisterScoped<IFileTransferNotificationService, FileTransferNotificationService>();
            
            RegisterScoped<IGlobalPlayStateForAllScores, GlobalPlayStateForAllScores>();
            RegisterScoped<IValidationProvider, ValidationProvider>();
            RegisterScoped<IValidator, Validator>();
            RegisterScoped<ISearchQuerySink, SearchQuerySink>();

            // Handlers come after the service registrations because RegisterHandlers resolves
            // IMessenger and IKdaViewState.
            RegisterHandlers();
            RegisterCommands();
            RegisterViewModels();

            // Overwrites any formatter already registered under LocalizationFormatter, so the last
            // registration wins.
            Mvx.IoCProvider.Resolve<IMvxFormatterRegistry>().AddOrOverwrite<LocalizationFormatter, AppFormatter>();
            Mvx.IoCProvider.Resolve<IMvxOperationFormatterRegistry>().AddOrOverwrite<LocalizationFormatter, AppFormatter>();
            Mvx.IoCProvider.Resolve<IMvxValueCombinerRegistry>().AddOrOverwrite<TimeSpanCombiner>();
        }

        /// <summary>
        /// Commands are registered by string key, so callers must use exactly "GlobalCommand" and
        /// "ActiveControlCommand".
        /// </summary>
        private static void RegisterCommands()
        {
            Mvx.IoCProvider.Resolve<IMvxCommandHelper>().Register("GlobalCommand", GlobalCommand());
            Mvx.IoCProvider.Resolve<IMvxCommandHelper>().Register("ActiveControlCommand", ActiveControlCommand());
        }

        private void RegisterHandlers()
        {
            // Subscribing right away resolves IKdaViewState, so the handler is bound to that
            // instance even if the registration is replaced later.
            Mvx.IoCProvider.Resolve<IMessenger>().Subscribe<KdaViewerNavigationStatusUpdate>(Mvx.IoCProvider.Resolve<IKdaViewState>().NavigationStatusUpdateHandler);
        }

        private void RegisterViewModels()
        {
            RegisterSingleton<SustainPedalViewModel>();
            RegisterSingleton<MetronomeViewModel>();
            RegisterSingleton<SoftPedalViewModel>();
            RegisterSingleton<PlayToggleViewModel>();
            RegisterSingleton<RepeatToggleViewModel>();
            RegisterSingleton<LoopRangeViewModel>();
            RegisterSingleton<LeftHandViewModel>();
            RegisterSingleton<RightHandViewModel>();
            RegisterSingleton<DoubleTabViewModel>();
            // PageNumberNormalizer is also registered here by its concrete type, separately from
            // the IPageNumberNormalizer interface registration.
            RegisterSingleton<PageNumberNormalizer>();
            RegisterSingleton<MixerViewModel>();
            RegisterSingleton<AccompanimentOnPlayViewModel>();
            RegisterSingleton<IUserPromptService, UserPromptService>();
            RegisterSingleton<IMvxMessenger, MvxMessengerHub>();
            RegisterSingleton<ITextSizeThresholds, TextSizeThresholds>();
            RegisterSingleton<ISecureStorageAdapter, SecureStorageAdapter>();

            RegisterScoped<HorizontalScrollbarViewModel>();
            RegisterScoped<MeasureSelectionViewModel>();

            // These view models resolve the concrete KdaViewState type, not IKdaViewState, so that
            // concrete type must be resolvable.
            Mvx.IoCProvider.RegisterSingleton(() => new RelativeTempoViewModel(Mvx.IoCProvider.Resolve<KdaViewState>()));
            Mvx.IoCProvider.RegisterSingleton(() => new VolumeViewModel(Mvx.IoCProvider.Resolve<KdaViewState>()));
            // Resolves VolumeViewModel, so the registration above it must stay in place.
            Mvx.IoCProvider.RegisterSingleton(() => new CompositeVolumeViewModel(Mvx.IoCProvider.Resolve<VolumeViewModel>()));
        }

        /// <summary>
        /// Any existing descriptor for TInterface is removed first, so registering the same
        /// interface again replaces the old mapping instead of adding another one.
        /// </summary>
        private void RegisterScoped<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            var container = Mvx.IoCProvider.Resolve<IContainer>();
            container.Update(s =>
            {
                // Only entries whose key equals TInterface exactly are removed. Registrations for
                // derived or base types are left alone.
                container.ActiveServices
                    .Where(service => service.Key == typeof(TInterface))
                    .ForEach(service => s.RemoveServiceDescriptor(service.Key));
                return s;
            });
            Mvx.IoCProvider.ScopedRegistration<TInterface, TImplementation>(RegistrationType.Lazy);
        }

        private void RegisterScoped<TInterface>(Func<TInterface> factory) where TInterface : class
        {
            RegisterScoped(typeof(TInterface), factory);
        }

        /// <summary>
        /// Same replace-then-register rule as the generic overload, but for a factory-backed
        /// registration.
        /// </summary>
        private void RegisterScoped(Type typeOfTInterface, Func<object> factory)
        {
            var container = Mvx.IoCProvider.Resolve<IContainer>();
            container.Update(s =>
            {
                container.ActiveServices
                    .Where(service => service.Key == typeOfTInterface)
                    .ForEach(service => s.RemoveServiceDescriptor(service.Key));
                return s;
            });
            Mvx.IoCProvider.RegisterScoped(typeOfTInterface, factory);
        }

        /// <summary>
        /// This overload does not remove earlier descriptors, unlike the others.
        /// </summary>
        private void RegisterScoped(Type typeOfTInterface, Type targetType)
        {
            Mvx.IoCProvider.ScopedRegistration(typeOfTInterface, targetType);
        }
    }
}
