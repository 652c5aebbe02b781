using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Mac.Presenters;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Security;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Views.Popups;

namespace Wellevia.ClientApp.Mac.Navigation
{
    /// <summary>
    /// Mac view presenter with forward navigation. Its async void helpers cannot be awaited by
    /// callers.
    /// The screens shown in the main window are kept as a history: back closes the top one and
    /// keeps it for forward; a tab makes its screen the root.
    /// </summary>
    public class CustomViewPresenter : MvxMacViewPresenter
    {
        private readonly List<MvxViewModelRequest> _history = new List<MvxViewModelRequest>();
        private readonly Stack<MvxViewModelRequest> _forward = new Stack<MvxViewModelRequest>();
        private bool _isGoingForward;
        private MainWindow _mainWindow;
        private bool _hasToolbar;

        public CustomViewPresenter(NSApplicationDelegate applicationDelegate) : base(applicationDelegate)
        {
        }

        /// <summary>
        /// The main window's toolbar navigates through this presenter.
        /// </summary>
        public override NSWindow MainWindow
        {
            get
            {
                var window = base.MainWindow;
                if (window is MainWindow mainWindow && mainWindow != _mainWindow)
                {
                    _mainWindow = mainWindow;
                    mainWindow.OnNavigate = Navigate;
                    // The toolbar's controls come from the window's nib (its outlets).
                    _hasToolbar = mainWindow.BtnTabDiscover != null;
                    if (_hasToolbar)
                        mainWindow.SubscribeToolbarHandlers();
                }
                return window;
            }
        }

        /// <summary>
        /// The main window as its nib would load it: outlets filled, then AwakeFromNib.
        /// </summary>
        protected override NSWindow CreateMainWindow() => new MainWindowController().Window;

        public override async Task<bool> Show(MvxViewModelRequest request)
        {
            var shown = await base.Show(request);
            // A popup covers the screen for a while; it is not a screen of the history.
            if (shown && _mainWindow?.ActivePopups.Exists(popup => popup.ViewModel == request.ViewModelInstance) != true)
            {
                // A new screen starts a new forward path.
                if (!_isGoingForward)
                    _forward.Clear();
                _history.Add(request);
                if (_hasToolbar)
                    _mainWindow.ConfigureButtons(request.ViewModelType);
                // The sign-in shown once nobody is signed in (a logout) ends the session's history:
                // Back does not return to the previous user's screens.
                if (request.ViewModelInstance is CustomLoginViewModel && await Mvx.IoCProvider.Resolve<ITokenStorage>().Get() == null)
                    foreach (var old in _history.Where(r => r != request && !(r.ViewModelInstance is LoginStepBaseViewModel)).ToList())
                        await Close(old.ViewModelInstance);
            }
            return shown;
        }

        /// <summary>
        /// A popup is shown over the current screen, which stays in place under it.
        /// </summary>
        protected override void ShowContent(NSViewController controller)
        {
            if (controller is BasePopupView popup)
                popup.ShowOver((MainWindow)MainWindow);
            else
                base.ShowContent(controller);
        }

        public override async Task<bool> Close(IMvxViewModel viewModel)
        {
            var popup = _mainWindow?.ActivePopups.Find(p => p.ViewModel == viewModel);
            if (popup != null)
            {
                popup.ClosePopup(false);
                popup.Dispose();
                return true;
            }
            var closed = await base.Close(viewModel);
            if (closed)
                _history.RemoveAll(request => request.ViewModelInstance == viewModel);
            return closed;
        }

        public void GoForward()
        {
            if (_forward.Count == 0)
                return;
            _isGoingForward = true;
            try
            {
                Show(_forward.Pop());
            }
            finally
            {
                _isGoingForward = false;
            }
        }

        private async Task<bool> Navigate(NavigationType navigationType)
        {
            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            switch (navigationType)
            {
                case NavigationType.NavigateBackwards:
                    if (_history.Count < 2)
                        return false;
                    var top = _history[_history.Count - 1];
                    var closed = await Close(top.ViewModelInstance);
                    if (closed)
                        _forward.Push(top);
                    return closed;
                case NavigationType.NavigateForward:
                    GoForward();
                    return true;
                case NavigationType.Discovery:
                    ClearNavigationStack();
                    return await navigationService.Navigate<MainViewModel>();
                case NavigationType.You:
                    ClearNavigationStack();
                    return await navigationService.Navigate(typeof(MyLibraryViewModel));
                case NavigationType.Search:
                    ClearNavigationStack();
                    return await navigationService.Navigate<SearchExViewModel, NavLink>(null);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Loads the window named after it, "MainWindow".
        /// </summary>
        private class MainWindowController : NSWindowController
        {
        }

        private async void MakeTabViewRoot(bool isForceUpdate = false)
        {
        }

        /// <summary>
        /// Closes every screen of the history, newest first, and forgets the forward path.
        /// </summary>
        private async void ClearNavigationStack()
        {
            foreach (var request in _history.AsEnumerable().Reverse().ToList())
                await Close(request.ViewModelInstance);
            _forward.Clear();
        }
    }
}
