/*
 * Shows the app's alerts, popups and busy spinner for shared code, queuing most AppKit work on the
 * main-thread dispatcher so callers on other threads can use it. Alerts and popups return tasks
 * backed by a TaskCompletionSource, which is filled when the alert's modal run ends, when a popup
 * view reports closing, or when navigation closes the view model. A popup whose view model type is
 * in the creator map gets a native view laid over the main window, and any other goes through
 * MvvmCross navigation. The spinner is one lazily built view, guarded by a flag so that repeated
 * show or hide calls add or remove it once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using AppKit;
using Wellevia.ClientApp.Core.Utils;
using Foundation;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Onboarding;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.Popups;
using ObjCRuntime;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Logger and dispatcher come from the IoC container on first use rather than in the
        /// constructor.
        /// </summary>
        private readonly Lazy<IMvxLog> _logLazy;
        private readonly Lazy<IMvxMainThreadDispatcher> _lazyMainThreadDispatcher;

        private Lazy<SpinnerView> _spinner;
        /// <summary>
        /// Set and cleared on the calling thread before the main-thread work is queued, so a second
        /// ShowSpinner that comes before the first has run still adds the view only once.
        /// </summary>
        private bool _isSpinning = false;

        /// <summary>
        /// Keyed by the view model's exact runtime type, so a subclass of a listed view model is
        /// not found and goes to navigation. Each lookup builds a new view.
        /// </summary>
        private readonly Dictionary<Type, Func<BasePopupView>> _popupViewCreators;

        protected NSWindow MainWindow
        {             
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null when the app has no main window; the type patterns that test it are false
                // for null.
                return NSApplication.SharedApplication.MainWindow;
            }
        }

        public bool IsSpinning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isSpinning;
        }

        public Func<Task> SupplyScreenshot { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogService()
        {
            _logLazy = new Lazy<IMvxLog>(() => Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<DialogService>());
            _lazyMainThreadDispatcher = new Lazy<IMvxMainThreadDispatcher>(() => Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>());
            _spinner = new Lazy<SpinnerView>(() => new SpinnerView());
            // Two help view models share one view type. A new popup view model gets a native view
            // only once a pair for it is added here.
            _popupViewCreators = new Dictionary<Type, Func<BasePopupView>>
            {
                [typeof(WebPopupViewModel)] = () => new WebViewPopup(),
                [typeof(MessageWhiteViewModel)] = () => new MessageWhitePopup(),
                [typeof(LoadingPopupViewModel)] = () => new LoadingPopup(),
                [typeof(HelpPopupViewModel)] = () => new HelpPopupView(),
                [typeof(ScoreViewerHelpPopupViewModel)] = () => new HelpPopupView(),
                [typeof(LookupOrderPopupViewModel)] = () => new LookupOrderPopupView(),
                [typeof(AddToPlaylistPopupViewModel)] = () => new AddToPlaylistPopup(),
                [typeof(NotifyViewModel)] = () => new NotifyPopup(),
                [typeof(UploadPopupViewModel)] = () => new UploadPopupView(),
                [typeof(PlaylistPopupViewModel)] = () => new CreatePlaylistPopup(),
                [typeof(InstrumentConfigurationViewModel)] = () => new UserInstrumentDetailsPopup(),
                [typeof(DescriptionViewModel)] = () => new FullBiographyArtistPopup(),
                [typeof(Core.ViewModels.Printing.PrintRequestPopupViewModel)] = () => new PrintRequestPopup(),
                [typeof(TutorialViewModel)] = () => new TutorialPopup(),
                [typeof(SortMenuViewModel)] = () => new SortMenuPopup()
            };
        }

        /// <summary>
        /// Shows an alert with the OK button first; true when it is chosen, false for the cancel
        /// button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<bool?> ShowAsync(string message, string title, string OKButtonContent, string CancelButtonContent = null, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null)
        {
            // The caller's member and file are filled in by the compiler attributes, so the log
            // shows which code raised the dialog.
            _logLazy.Value.Info($"Dialog \"{title}\": {message} (from {callerMemberName} in {callerFilePath})");
            // Completes only once the modal alert on the main thread returns, so awaiting the task
            // waits for the user's choice.
            var result = new TaskCompletionSource<bool?>();
            _lazyMainThreadDispatcher.Value.RequestMainThreadAction(() =>
            {
                // Texts named by their resource key show the resource's text.
                var alert = new NSAlert { MessageText = Localization.Default.GetText(title ?? string.Empty), InformativeText = Localization.Default.GetText(message ?? string.Empty) };
                alert.AddButton(Localization.Default.GetText(OKButtonContent));
                if (CancelButtonContent != null)
                    alert.AddButton(Localization.Default.GetText(CancelButtonContent));
                // With no cancel button the alert has a single button, so dismissing it always
                // gives true. The second button gives false.
                result.TrySetResult(alert.RunModal() == NSAlert.FirstButtonReturn);
            });
            return result.Task;
        }

        /// <summary>
        /// Always a single-button alert, so the task resolves to true once the user dismisses it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<bool?> ShowError(string message, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null)
            => ShowAsync(message, "Error", "OK", null, callerMemberName, callerFilePath);

        /// <summary>
        /// A popup with a view in the map is shown over the main window's screen; any other is
        /// shown by the presenter. The result is true when the popup closes with its task
        /// completed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShowPopup<TViewModel>(TViewModel viewModel, [CallerMemberName] string callerMemberName = null, [CallerFilePath] string callerFilePath = null) where TViewModel : BasePopupViewModel
        {
            _logLazy.Value.Info($"Popup {typeof(TViewModel).Name} (from {callerMemberName} in {callerFilePath})");
            // Set before any view exists so the view model can end the popup itself by completing
            // this source. Whichever of the view model, the view or navigation completes it first
            // decides the result, because later TrySetResult calls do nothing.
            var completion = new TaskCompletionSource<bool>();
            viewModel.CompletionSource = completion;
            if (_popupViewCreators.TryGetValue(viewModel.GetType(), out var createView))
            {
                var view = createView();
                view.ViewModel = viewModel;
                view.PopupClosed = (popup, isCompleted) => completion.TrySetResult(isCompleted);
                _lazyMainThreadDispatcher.Value.RequestMainThreadAction(() =>
                {
                    // Without the app's own main window type the popup cannot be shown, and the
                    // task resolves to false at once instead of waiting forever.
                    if (MainWindow is Mac.MainWindow mainWindow)
                        view.ShowOver(mainWindow);
                    else
                        completion.TrySetResult(false);
                });
                var result = await completion.Task;
                // A view model that ends its popup through the completion source takes it off the window too.
                _lazyMainThreadDispatcher.Value.RequestMainThreadAction(() => view.ClosePopup(result));
                return result;
            }
            else
            {
                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                EventHandler<IMvxNavigateEventArgs> closed = null;
                // The reference check ignores other view models closing. On a match the handler
                // removes itself, so the subscription lasts only as long as this popup.
                closed = (sender, e) =>
                {
                    if (ReferenceEquals(e.ViewModel, viewModel))
                    {
                        navigationService.AfterClose -= closed;
                        completion.TrySetResult(false);
                    }
                };
                // Subscribed before navigating so that a close happening during navigation is
                // still seen.
                navigationService.AfterClose += closed;
                // When navigation is refused, the handler is removed and the result becomes false,
                // so the awaiting caller is released.
                if (!await navigationService.Navigate(viewModel))
                {
                    navigationService.AfterClose -= closed;
                    completion.TrySetResult(false);
                }
            }
            // For a navigated popup the result is true only if the view model completed the source
            // itself before closing. A plain close gives false.
            return await completion.Task;
        }

        /// <summary>
        /// objectParam is the control that opened the menu; the menu is shown like any popup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<bool> ShowContextMenu<TViewModel>(TViewModel viewModel, object objectParam = null) where TViewModel : BaseMenuViewModel
            => ShowPopup(viewModel);

        /// <summary>
        /// Closes every popup the main window shows, without completing their tasks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task CloseAllPopups()
        {
            if (MainWindow is Mac.MainWindow mainWindow)
            {
                // Copied to a list first, because closing a popup may change the live collection
                // being looped over.
                foreach (var popup in mainWindow.ActivePopups.ToList())
                    popup.ClosePopup(false);
            }
            return Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task ShowSpinner()
        {
            // Show and hide return at once, and the view is added or removed later on the main
            // thread.
            if (!_isSpinning)
            {
                _isSpinning = true;
                // The spinner view is built the first time this action reaches it. With no main
                // window or content view nothing is added, but the flag stays set.
                _lazyMainThreadDispatcher.Value.RequestMainThreadAction(() => MainWindow?.ContentView?.AddSubview(_spinner.Value));
            }
            return Task.CompletedTask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task HideSpinner()
        {
            if (_isSpinning)
            {
                _isSpinning = false;
                _lazyMainThreadDispatcher.Value.RequestMainThreadAction(() => _spinner.Value.RemoveFromSuperview());
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes an NSPopover's close notification on to a .NET action. The Export attribute binds
        /// DidClose to the popoverDidClose: selector, so AppKit calls it when a popover using this
        /// delegate closes.
        /// </summary>
        private class PopoverDelegate : NSObject, INSPopoverDelegate
        {
            private Action _OnClose;

            public Action OnClose
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _OnClose = value;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [Export("popoverDidClose:")]
            public void DidClose(NSNotification notification)
            {
                _OnClose?.Invoke();
            }
        }
    }
}
