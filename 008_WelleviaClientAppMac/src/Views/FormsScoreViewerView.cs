using System;
using System.Threading.Tasks;
using AppKit;
using Cirrious.FluentLayouts.Mac;
using Foundation;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Views;
using ObjCRuntime;
using SkiaSharp;
using SkiaSharp.Views.Mac;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register("FormsScoreViewerView")]
    public class FormsScoreViewerView : BaseViewController
    {
        public FormsScoreViewerView() : base("FormsScoreViewerView")
        {
        }

        private NSView _scoreView;
        private FluentLayout _viewHeight;
        private NSWindow _mainWindow;
        private NSObject _windowResizeObserver;

        private IErrorReporter _errorReporter;
        private IDialogService _dialogService;
        private IMultiloginService _multiloginService;
        private KdaSettings _settings;
        private ScorePage _scorePage;
        private IMvxMainThreadDispatcher _mvxMainThreadDispatcher;
        private IUserProfileManager _userProfileManager;
        private Wellevia.ClientApp.Core.Services.DynamicSeats.IDynamicSeatsService _dynamicSeatsService;
        private object _scorePageBindingContext;

        /// <summary>
        /// The score viewer's view model (the view is only shown for it).
        /// </summary>
        private new FormsScoreViewerViewModel ViewModel => (FormsScoreViewerViewModel)base.ViewModel;

        public override void ViewWillAppear()
        {
            using (var a = new NSAutoreleasePool())
            {
#if MAC_APPSTORE
            _userProfileManager.SendStatusUpdate(User.Activity.Break);
#else
                NSApplication.SharedApplication.Activate(true);
                // Opening the viewer opens a score session (multi-login).
                _ = _multiloginService.OpenScoreSession();
#endif

                _windowResizeObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.DidResizeNotification, (x) => View.NeedsLayout = true);
                ViewModelChanged(ViewModel, null);
            }
            base.ViewWillAppear();
        }

        public override async void ViewDidAppear()
        {
            _scorePage.OnAppearingExternal();
            await Task.CompletedTask;
            base.ViewDidAppear();
        }

        protected override bool IsToolbarHelpPossiblyVisible => true;

        protected override void InitializeCustomViews()
        {
            _errorReporter = Mvx.IoCProvider.Resolve<IErrorReporter>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _multiloginService = Mvx.IoCProvider.Resolve<IMultiloginService>();
            _settings = Mvx.IoCProvider.Resolve<KdaSettings>();
            _mvxMainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>();
            _userProfileManager = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            _dynamicSeatsService = Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.DynamicSeats.IDynamicSeatsService>();

            // The 006 score page is hosted in this view and fills it.
            _scorePage = new ScorePage();
            var scoreController = _scorePage.CreateViewController();
            AddChildViewController(scoreController);
            _scoreView = scoreController.View;
            View.AddSubviewFillXY(_scoreView);

            _scorePage.BindingContextChanged += ScorePage_BindingContextChangedHandler;
            SubscribeToBindingContext();
        }

        protected override void InitializeBindings()
        {
            _errorReporter.DiskStorageFull += ErrorReporter_DiskStorageFull;
            Title = ViewModel.Title ?? string.Empty;
        }

        public override async void ViewDidDisappear()
        {
            _errorReporter.DiskStorageFull -= ErrorReporter_DiskStorageFull;
            _scorePage.BindingContextChanged -= ScorePage_BindingContextChangedHandler;

            _scorePage.OnDisappearingExternal();
            _scorePage.ClearState();
            await Task.CompletedTask;
            ViewModel.Dispose();

            ReleaseDesignerOutlets();
            _scoreView?.RemoveFromSuperview();
            base.ViewDidDisappear();
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            // Back and forward are off while a score is open.
            mainWindow.SegmentControlBackForward.Enabled = false;
        }

        public override void ViewWillDisappear()
        {
            if (_windowResizeObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(_windowResizeObserver);
                _windowResizeObserver = null;
            }

            // Leaving the viewer releases the score session.
            _ = _multiloginService.ReleaseScoreSession();

            base.ViewWillDisappear();
        }

        #region Control events

        private void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_scoreView is NSView nsView)
            {
                _scoreView.Hidden = _scorePage == null;
            }
        }

        private void HelpButtonVisibility(object sender, bool e)
        {
            if (View.Window is MainWindow mainWindow && mainWindow.IsMainWindow)
            {
                mainWindow.BtnHelp.Enabled = e;
                mainWindow.BtnHelp.Hidden = !e;
            }
        }

        private void ErrorReporter_DiskStorageFull(object sender, System.EventArgs e)
        {
            _mvxMainThreadDispatcher.RequestMainThreadAction(async () =>
            {
                var alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Critical,
                    MessageText = "Disk Full",
                    InformativeText = "There is no more space on the disk, please free up some space.",
                };

                alert.AddButton("OK");
                InvokeOnMainThread(() =>
                {
                    alert.RunSheetModal(View.Window);
                    _ = ViewModel.ClosePage();
                });

                await Task.CompletedTask;
            });
        }

        private void ScorePage_BindingContextChangedHandler(object sender, System.EventArgs e)
        {
            var score = _scorePage.BindingContext;
            _scorePage.BindingContextChanged -= ScorePage_BindingContextChangedHandler;

            _scorePageBindingContext = score;
        }

        private void SubscribeToBindingContext()
        {
            if (_scorePage.BindingContext != null)
            {
                ScorePage_BindingContextChangedHandler(_scorePage, System.EventArgs.Empty);
            }
        }

        private void UnsubscribeFromBindingContext()
        {
            _scorePage.BindingContextChanged -= ScorePage_BindingContextChangedHandler;
        }

        public async Task<bool> ShouldNavigateAsync(NavigationType navigationType)
        {
            if (navigationType != NavigationType.NavigateBackwards && navigationType != NavigationType.NavigateForward)
            {
                return true;
            }

            _scorePage.ClearState();
            await Task.CompletedTask;

            return true;
        }

        [Outlet]
        private NSImageView backgroundImage { get; set; }
        private void ReleaseDesignerOutlets()
        {
            if (backgroundImage != null)
            {
                backgroundImage.Dispose();
                backgroundImage = null;
            }
        }
		#endregion
	}
}
