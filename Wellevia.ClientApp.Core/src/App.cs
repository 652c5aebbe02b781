/*
 * Builds the MvvmCross container at startup and names AppStart as the object that starts the app.
 * Initialize first registers types by name suffix. It then adds explicit singletons and scoped
 * registrations, and ends with the view-model registrations and the app start. The private
 * RegisterScoped overloads all forward to Mvx.IoCProvider, so the scoped registrations go to the
 * same container as the suffix scan.
 */
using MvvmCross;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Cms;
using Wellevia.ClientApp.Core.Services.Discovery;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Services.Menu;
using Wellevia.ClientApp.Core.Services.MyLibrary;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;
using Wellevia.Shared;
using Polly;
using System;
using System.Linq;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Validation;
using Wellevia.ClientApp.Core.Validation.Provider;
using Wellevia.ClientApp.Core.Validation.Provider.Impl;

namespace Wellevia.ClientApp.Core
{
    public partial class App : MvxApplication
    {
        /// <summary>
        /// Order matters here. Services resolved further down, such as IMvxLogProvider, must
        /// already be registered when their lines run.
        /// </summary>
        public override void Initialize()
        {
            // Types whose names end in "Api" are registered per interface through
            // RegisterAsPlatformInvoke rather than as lazy singletons; AppStart receives the CMS
            // API as IPlatformInvoke<ICmsApi>.
            CreatableTypes().EndingWith("Api").AsInterfaces().RegisterAsPlatformInvoke();

            // Services, providers and managers are registered against their interfaces as lazy
            // singletons; the explicit lines below replace those that need another lifetime.
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();
            CreatableTypes().EndingWith("Provider").AsInterfaces().RegisterAsLazySingleton();
            CreatableTypes().EndingWith("Manager").AsInterfaces().RegisterAsLazySingleton();

            RegisterSingleton<IPresetSymbolService, PresetSymbolService>();
            // AsyncMessenger ends in none of the scanned suffixes, so it is not picked up by the
            // scan and needs this explicit line.
            RegisterSingleton<IAsyncMessenger, AsyncMessenger>();

            // The three factories are built once here and captured by the lambdas below, so every
            // resolve of them returns these same instances.
            var dataStoreFactory = new DataStoreFactory();
            var serviceFactory = new ServiceTrackingFactory();
            var multiloginServiceFactory = new MultiLoginServiceFactory();
            RegisterSingleton<IDataStoreFactory>(() => dataStoreFactory);
            RegisterSingleton<ServiceTrackingFactory>(() => serviceFactory);
            RegisterSingleton<MultiLoginServiceFactory>(() => multiloginServiceFactory);
            // Resolves the log provider right away, so IMvxLogProvider must be registered before
            // Initialize runs or this throws.
            RegisterSingleton(Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<App>());

            // These run after the suffix scan. Several implementations here, such as
            // LibraryService, ValidationProvider and SignInManager, also end in a scanned suffix.
            RegisterScoped<ILibraryService, LibraryService>();
            RegisterScoped<IContentViewModelFactory, ContentItemViewModelFactory>();
            RegisterScoped<ILibraryMusicProviderFactory, LibraryMusicProviderFactory>();
            RegisterScoped<ILibraryPlaylistsProviderFactory, LibraryPlaylistsProviderFactory>();
            RegisterScoped<IContextMenuProviderFactory, ContextMenuProviderFactory>();
            RegisterScoped<ICommandsProviderFactory, CommandsProviderFactory>();
            RegisterScoped<IContextMenuItemsFactory, ContextMenuItemsFactory>();
            RegisterScoped<ISortMenuProviderFactory, SortMenuProviderFactory>();
            RegisterScoped<IMyLibraryMenuItemProvider, MyLibraryMenuItemProvider>();
            RegisterScoped<ITutorialPreferenceManager, TutorialPreferenceManagerService>();
            RegisterScoped<IContentLoader, ContentLoader>();


            RegisterScoped<IUserProfileManager, UserProfileManager>();
            RegisterScoped<IUserScoreUploadService, UserScoreUploadService>();
            RegisterScoped<IManagedContentProviderService, ManagedContentProviderService>();


            RegisterScoped<ISignInManager, SignInManager>();
            
            // Validator takes an IValidationProvider in its constructor, so both are resolved
            // through these two registrations.
            RegisterScoped<IValidationProvider, ValidationProvider>();
            RegisterScoped<IValidator, Validator>();

            // Handlers come after the service registrations.
            RegisterHandlers();
            RegisterCommands();
            RegisterViewModels();

            // MvvmCross creates AppStart through the container, so its constructor arguments must
            // be resolvable from the registrations made above.
            RegisterAppStart<AppStart>();
        }

        private static void RegisterCommands()
        {
        }

        private void RegisterHandlers()
        {
        }

        private void RegisterViewModels()
        {
            // One hub serves the whole app, so view models that publish and subscribe through
            // IMvxMessenger reach each other.
            RegisterSingleton<IMvxMessenger, MvxMessengerHub>();

        }

        /// <summary>
        /// The constraint makes the compiler check that TImplementation implements TInterface,
        /// which the Type-based overload below cannot do.
        /// </summary>
        private void RegisterScoped<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            // The container keeps one resolver per type, so the new registration replaces the old.
            Mvx.IoCProvider.RegisterScoped<TInterface, TImplementation>();
        }

        private void RegisterScoped<TInterface>(Func<TInterface> factory) where TInterface : class
        {
            // The class constraint lets Func<TInterface> pass as Func<object> through delegate
            // covariance, so this call reuses the Type-based overload.
            RegisterScoped(typeof(TInterface), factory);
        }

        private void RegisterScoped(Type typeOfTInterface, Func<object> factory)
        {
            Mvx.IoCProvider.RegisterScoped(typeOfTInterface, factory);
        }

        /// <summary>
        /// Takes the implementation as a Type, for callers that know the types only at run time.
        /// </summary>
        private void RegisterScoped(Type typeOfTInterface, Type targetType)
        {
            Mvx.IoCProvider.RegisterScoped(typeOfTInterface, targetType);
        }
    }
}
