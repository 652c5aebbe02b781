// Stand-in for MvvmCross's Mac platform (not served): the application delegate that runs the
// setup when the app has launched and then the app start (the first screen).
using AppKit;
using Foundation;
using MvvmCross.Logging;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Mac.Core
{
    public abstract class MvxApplicationDelegate : NSApplicationDelegate
    {
        private MvxMacSetup _setup;

        protected MvxMacSetup Setup => _setup;

        public override void DidFinishLaunching(NSNotification notification)
        {
            EnsureInitialized();
            RunAppStart(notification);
        }

        /// <summary>Creates and runs the setup once.</summary>
        protected virtual void EnsureInitialized()
        {
            if (_setup != null)
                return;
            _setup = CreateSetup();
            _setup.PlatformInitialize(this);
            _setup.Initialize();
        }

        protected abstract MvxMacSetup CreateSetup();

        /// <summary>Starts the registered app start unless it has started already.</summary>
        protected virtual void RunAppStart(object hint = null)
        {
            EnsureInitialized();
            if (Mvx.IoCProvider.TryResolve(out IMvxAppStart appStart) && !appStart.IsStarted)
            {
                MvxLog.Instance.Info("App start: {0}", appStart.GetType().Name);
                appStart.Start(GetAppStartHint(hint));
            }
        }

        protected virtual object GetAppStartHint(object hint = null) => null;
    }

    public abstract class MvxApplicationDelegate<TMvxMacSetup, TApplication> : MvxApplicationDelegate
        where TMvxMacSetup : MvxMacSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected override MvxMacSetup CreateSetup() => new TMvxMacSetup();
    }
}
