// Stand-in for MvvmCross's Mac platform (not served): the setup that readies MvvmCross for the
// app. Initialize creates the IoC container, registers the platform services (log provider,
// main-thread dispatcher, binding registries, presenter, navigation service, the application),
// and runs InitializeFirstChance, the application's Initialize and InitializeLastChance in that
// order. The app start is run afterwards by the application delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Platforms.Mac.Presenters;
using MvvmCross.Plugin.Color.Platforms.Mac;
using MvvmCross.Presenters;
using MvvmCross.UI;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Mac.Core
{
    public abstract class MvxMacSetup
    {
        protected NSApplicationDelegate ApplicationDelegate { get; private set; }

        public bool IsInitialized { get; private set; }

        public virtual void PlatformInitialize(NSApplicationDelegate applicationDelegate)
        {
            ApplicationDelegate = applicationDelegate;
        }

        /// <summary>
        /// This stub runs every step in one call and registers only the services below, whereas
        /// MvvmCross's setup splits the work into InitializePrimary and InitializeSecondary and
        /// also sets up plugins, the view model loader and the view lookup.
        /// </summary>
        public virtual void Initialize()
        {
            if (IsInitialized)
                return;
            IsInitialized = true;

            var ioc = CreateIocProvider();
            ioc.RegisterSingleton<IMvxIoCProvider>(ioc);
            ioc.RegisterSingleton<IMvxLogProvider>(CreateLogProvider());
            MvxLog.Instance.Info("Setup: {0} starts", GetType().Name);

            // Here a plain dispatcher wraps the synchronization context that is current during
            // Initialize, whereas MvvmCross's Mac setup creates an MvxMacViewDispatcher over the
            // presenter.
            var dispatcher = new MvxMainThreadDispatcher(SynchronizationContext.Current);
            ioc.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);

            InitializeFirstChance();

            var targetFactories = new MvxTargetBindingFactoryRegistry();
            var bindingNames = new MvxBindingNameRegistry();
            var converters = new MvxValueConverterRegistry();
            FillTargetFactories(targetFactories);
            FillBindingNames(bindingNames);
            FillValueConverters(converters);
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targetFactories);
            ioc.RegisterSingleton<IMvxBindingNameRegistry>(bindingNames);
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            ioc.RegisterSingleton<IMvxNativeColor>(new MvxMacColor());

            var app = CreateApp();
            ioc.RegisterSingleton<IMvxApplication>(app);

            var presenter = CreateViewPresenter();
            presenter.AddViewAssemblies(GetViewAssemblies());
            ioc.RegisterSingleton<IMvxMacViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxNavigationService>(CreateNavigationService(presenter));

            MvxLog.Instance.Info("Setup: initializing {0}", app.GetType().FullName);
            app.Initialize();

            InitializeLastChance();
            MvxLog.Instance.Info("Setup: done");
        }

        /// <summary>
        /// The application's own container where its assembly has one (a class implementing
        /// IMvxIoCProvider built from IMvxIocOptions), else MvvmCross's.
        /// </summary>
        protected virtual IMvxIoCProvider CreateIocProvider()
        {
            // MvvmCross's setup only calls MvxIoCProvider.Initialize with these options, so the
            // scan here for an application type implementing IMvxIoCProvider with an
            // IMvxIocOptions constructor belongs to this stub alone.
            var options = CreateIocOptions();
            var custom = GetApplicationAssemblies()
                .SelectMany(TypesOf)
                .Where(t => typeof(IMvxIoCProvider).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters)
                .Select(t => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IMvxIocOptions) }, null))
                .FirstOrDefault(c => c != null);
            if (custom != null)
                return (IMvxIoCProvider)custom.Invoke(new object[] { options });
            return MvxIoCProvider.Initialize(options);
        }

        protected virtual IMvxIocOptions CreateIocOptions() => new MvxIocOptions();

        /// <summary>Logs through Serilog's Log.Logger of the moment (the app sets it up in InitializeLastChance).</summary>
        protected virtual IMvxLogProvider CreateLogProvider() => new MvxSerilogLogProvider();

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual IMvxMacViewPresenter CreateViewPresenter() => new MvxMacViewPresenter(ApplicationDelegate);

        protected virtual IMvxNavigationService CreateNavigationService(IMvxViewPresenter presenter) => new MvxNavigationService(presenter);

        /// <summary>The setup's assembly (the app) and the view models' assemblies.</summary>
        protected virtual IEnumerable<Assembly> GetApplicationAssemblies()
        {
            yield return GetType().Assembly;
        }

        /// <summary>Where the views are: the app's assembly and the assemblies it references that hold views.</summary>
        protected virtual IEnumerable<Assembly> GetViewAssemblies()
        {
            // MvvmCross's setup returns only the setup's own assembly, so adding the referenced
            // assemblies that reference MvvmCross belongs to this stub alone.
            var app = GetType().Assembly;
            return new[] { app }.Concat(ReferencedAssemblies(app));
        }

        /// <summary>Where the named value converters are: MvvmCross's, the referenced and the view models' assemblies, then the app's own (a later one's name wins).</summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies
        {
            get
            {
                var own = GetType().Assembly;
                return new[] { typeof(MvxValueConverter).Assembly }
                    .Concat(GetViewAssemblies().Concat(GetApplicationAssemblies()).Where(a => a != own))
                    .Append(own)
                    .Distinct();
            }
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            MvxMacBindingBuilder.FillTargetFactories(registry);
        }

        protected virtual void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            MvxMacDefaultBindingNames.Fill(registry);
        }

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            foreach (var assembly in ValueConverterAssemblies)
                registry.AddOrOverwriteFrom(assembly);
        }

        private static IEnumerable<Assembly> ReferencedAssemblies(Assembly assembly)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                Assembly referenced;
                try
                {
                    referenced = Assembly.Load(name);
                }
                catch (Exception exception) when (exception is System.IO.FileNotFoundException || exception is BadImageFormatException || exception is System.IO.FileLoadException)
                {
                    continue;
                }
                if (!referenced.GetReferencedAssemblies().Any(r => r.Name == "MvvmCross"))
                    continue;
                yield return referenced;
            }
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null);
            }
        }
    }

    public abstract class MvxMacSetup<TApplication> : MvxMacSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp() => new TApplication();

        protected override IEnumerable<Assembly> GetApplicationAssemblies()
        {
            return base.GetApplicationAssemblies().Append(typeof(TApplication).Assembly).Distinct();
        }
    }
}
