using System;
using System.Reactive.Disposables;
using System.Windows.Input;
using AppKit;
using Foundation;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Serilog;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Base for overlay popups; closing reports back through PopupClosed with whether the caller's
    /// task should complete.
    /// </summary>
    public abstract class BasePopupView : BaseViewController
    {
        private Action<BasePopupView, bool> _popupClosed;

        /// <summary>
        /// Kept as a weak reference so the popup does not keep the main window alive.
        /// </summary>
        private WeakReference<MainWindow> _mainWindow;

        private Lazy<IMvxLog> _lazyLog;

        /// <summary>
        /// The background view covers the top most layer and indicate that it's Popup situation. 
        /// </summary>
        protected abstract ViewWithCommand ViewContent { get; }

        /// <summary>
        /// Write-only; only the last callback assigned is called, and a null one makes closing
        /// report nothing.
        /// </summary>
        public Action<BasePopupView, bool> PopupClosed
        {
            set
            {
                _popupClosed = value;
            }
        }

        /// <summary>
        /// The nib name is passed up so each popup loads its own layout.
        /// </summary>
        protected BasePopupView(string nibName) : base(nibName)
        {
        }

        /// <summary>
        /// What presents further screens, views and popups from the popup, as its view model
        /// gives them.
        /// </summary>
        public IMvxNavigationService ViewControllerPresenter { get; set; }

        public IMvxViewPresenter ViewPresenter { get; set; }

        public IDialogService PopupPresenter { get; set; }

        /// <summary>
        /// Subscriptions that end with the popup.
        /// </summary>
        protected CompositeDisposable Disposables { get; } = new CompositeDisposable();

        /// <summary>
        /// Closes the popup without completing its task.
        /// </summary>
        protected ICommand CloseCommand => new MvxCommand(() => ClosePopup(false));

        protected virtual NSColor ContentBackgroundColor => NSColor.DarkGray;

        /// <summary>
        /// Whether the content behind the popup is blurred; popups with their own tint turn it off.
        /// </summary>
        protected bool PerformBlurEffect { get; set; } = true;

        protected virtual NSColor BackgroundTintColor => NSColor.DarkGray.ColorWithAlphaComponent(0.7f);

        /// <summary>
        /// Dismiss the popup when touching outside.
        /// </summary>
        protected virtual bool CancelOnTouchOutside => true;

        protected override void InitializeBindings()
        {

        }

        public override void ViewDidAppear()   
        {   
            base.ViewDidAppear();
            // Only a MainWindow host is remembered; in any other window the earlier reference
            // stays as it was.
            if (View.Window is MainWindow mainWindow)
            {
                _mainWindow = new WeakReference<MainWindow>(mainWindow);
            }


        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            if (View.Window is MainWindow mainWindow)
            {
                _mainWindow = new WeakReference<MainWindow>(mainWindow);
            }


        }

        protected override void ConfigWindow()
        {
        }

        /// <summary>
        /// A popup leaves the toolbar as the screen under it set it up.
        /// </summary>
        protected override void ConfigToolbar(MainWindow mainWindow)
        {
        }

        private void PrepareBackgroundView()
        {
            if (View.Window is MainWindow mainWindow)
            {
                _mainWindow = new WeakReference<MainWindow>(mainWindow);
            }
        
        }

        /// <summary>
        /// Shows the popup over the main window's current screen, which stays under it as it is;
        /// the window keeps it among its active popups until it closes.
        /// </summary>
        public void ShowOver(MainWindow mainWindow)
        {
            _mainWindow = new WeakReference<MainWindow>(mainWindow);
            LoadViewIfNeeded();
            ViewWillAppear();
            mainWindow.ContentView.AddSubview(View);
            mainWindow.ActivePopups.Add(this);
            ViewDidAppear();
        }

        /// <summary>
        /// Focus is reset before the callback runs, so the receiver sees the restored focus.
        /// The popup leaves the window first, uncovering the screen under it.
        /// </summary>
        public void ClosePopup(bool isCompleteTaskRequired)
        {
            ResetPreviousFocus();
            if (_mainWindow != null && _mainWindow.TryGetTarget(out var mainWindow) && mainWindow.ActivePopups.Remove(this))
            {
                ViewWillDisappear();
                View.RemoveFromSuperview();
                ViewDidDisappear();
            }
            _popupClosed?.Invoke(this, isCompleteTaskRequired);
        }

        /// <summary>
        /// Sets the field to the value.
        /// </summary>
        protected void Set<T>(ref T field, T value)
        {
            field = value;
        }

        /// <summary>
        /// Shows the view fully opaque.
        /// </summary>
        protected void ShowView(NSView view)
        {
            view.Hidden = false;
            view.AlphaValue = 1;
        }

        /// <summary>
        /// Hides the view and closes the popup, on the main thread.
        /// </summary>
        protected void HideView(NSView view)
        {
            InvokeOnMainThread(() =>
            {
                view.AlphaValue = 0;
                view.Hidden = true;
                ClosePopup(true);
            });
        }

        private void ResetPreviousFocus()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Disposables.Dispose();
            base.Dispose(disposing);
        }
    }
}
