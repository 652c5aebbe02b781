using System;
using System.Threading.Tasks;
using AppKit;
using Cirrious.FluentLayouts.Mac;
using Foundation;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Views;
using Wellevia.ClientApp.ScorePlayer.Mac.Helpers;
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
        /// <summary>
        /// The services the viewer works with come from the app's container.
        /// </summary>
        public FormsScoreViewerView() : base("FormsScoreViewerView")
        {
            _errorReporter = Mvx.IoCProvider.Resolve<IErrorReporter>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _multiloginService = Mvx.IoCProvider.Resolve<IMultiloginService>();
            _settings = Mvx.IoCProvider.Resolve<KdaSettings>();
            _mvxMainThreadDispatcher = Mvx.IoCProvider.Resolve<IMvxMainThreadDispatcher>();
            _userProfileManager = Mvx.IoCProvider.Resolve<IUserProfileManager>();
            _dynamicSeatsService = Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.DynamicSeats.IDynamicSeatsService>();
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

        /// <summary>
        /// The viewer is only shown for the score viewer's view model.
        /// </summary>
        private new FormsScoreViewerViewModel ViewModel => (FormsScoreViewerViewModel)base.ViewModel;

        public override void ViewWillAppear()
        {
            // Shown again after it left the screen (Back, or the close of the screen over it), the
            // viewer hosts its page anew, as the new view that Forward builds does.
            if (_scoreView?.Superview == null)
            {
                InitializeCustomViews();
                InitializeBindings();
            }

            using (var a = new NSAutoreleasePool())
            {
#if MAC_APPSTORE
            _userProfileManager.SendStatusUpdate(User.Activity.Break);
#else
                NSApplication.SharedApplication.Activate(true);
                _userProfileManager.SendStatusUpdate(User.Activity.Active);
#endif

                _windowResizeObserver = NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.DidResizeNotification, (x) => ScreenHelper.ScreenDidChange());
                ViewModelChanged(ViewModel, null);
            }
            base.ViewWillAppear();
        }

        public override async void ViewDidAppear()
        {
            // The hosted page appears with the viewer (its handlers, the autoplay banner's Next).
            _scorePage?.OnAppearingExternal();
            NSApplication.SharedApplication.MainMenu =
                await ViewModel.AppMenu.CreateMacMenu();
            base.ViewDidAppear();
        }

        protected override bool IsToolbarHelpPossiblyVisible => true;

        protected override void InitializeCustomViews()
        {
            _scoreView = View.AddForms(ViewModel.Player, string.Empty, this);
            _scorePage = (ScorePage)ViewModel.Player;

            View.AddConstraints(
                _scoreView.Width().EqualTo().WidthOf(View),
                _scoreView.CenterYWithin().LayoutMargins(View),
                _viewHeight = _scoreView.HeightWithin());

            _scorePage.BindingContextChanged += ScorePage_BindingContextChangedHandler;
            SubscribeToBindingContext();
            _dialogService.SupplyScreenshot = ScoreScreenshotExtension.CreateScreenShot;

            if (ViewModel.IsLoggedIn)
            {
                EnableCapture();
            }
        }

        protected override void InitializeBindings()
        {
            ViewModel.HelpButtonVisibility += HelpButtonVisibility;
            _errorReporter.DiskStorageFull += ErrorReporter_DiskStorageFull;
            SetView(_scoreView, ViewModel.Title);
        }

        public override async void ViewDidDisappear()
        {
            _errorReporter.DiskStorageFull -= ErrorReporter_DiskStorageFull;
            _scorePage.BindingContextChanged -= ScorePage_BindingContextChangedHandler;

            ViewModel.Dispose();

            ReleaseDesignerOutlets();
            SubviewsDispose();
            base.ViewDidDisappear();
            // The views go before the score closes: the window's Forward may show the page again meanwhile.
            await ViewModel.CloseScore();
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            mainWindow.PreviousSongEnabled = false;
            mainWindow.NextSongEnabled = false;
            // The toolbar's Help opens the score viewer's help, with the score viewer's tutorials.
            mainWindow.BtnHelp.Hidden = !IsToolbarHelpPossiblyVisible;
            mainWindow.BtnHelp.Command = new MvvmCross.Commands.MvxAsyncCommand(() =>
                _dialogService.ShowPopup(new ScoreViewerHelpPopupViewModel(Mvx.IoCProvider.Resolve<Wellevia.ClientApp.Core.Services.Tutorials.ITutorialPopupService>())));
        }

        public override void ViewWillDisappear()
        {
            if (_windowResizeObserver != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(_windowResizeObserver);
                _windowResizeObserver = null;
            }

            ViewModel.HelpButtonVisibility -= HelpButtonVisibility;
            _scorePage?.OnDisappearingExternal();

            _userProfileManager.SendStatusUpdate(User.Activity.Break);

            base.ViewWillDisappear();
        }

        public void InitSmartPen()
        {
            ViewModel.ScorePageBindingContext.InitializeSmartPenAsync(null);
        }

        #region Control events

        private void ViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_scoreView is NSView nsView)
            {
                _scoreView.Hidden = ViewModel.Player == null;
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
                if (!ViewModel.IsScorePageInitInProgress)
                {
                    return;
                }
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
                    ViewModel.CommandNavigateToDashboardCommand.Execute();
                });

                await Task.CompletedTask;
            });
        }

        private void ScorePage_BindingContextChangedHandler(object sender, System.EventArgs e)
        {
            var score = _scorePage.BindingContext as ScorePageViewModel;
            _scorePage.BindingContextChanged -= ScorePage_BindingContextChangedHandler;

            ViewModel.ScorePageBindingContext = score;
        }

        private void SubscribeToBindingContext()
        {
            if (_scorePage.BindingContext is ScorePageViewModel)
            {
                ScorePage_BindingContextChangedHandler(_scorePage, System.EventArgs.Empty);
            }
        }

        private void UnsubscribeFromBindingContext()
        {
            _scorePage.BindingContextChanged -= ScorePage_BindingContextChangedHandler;
        }

        private void DisableCapture(NSNotification notification = null)
        {
            if (View.Hidden || ViewModel.ScorePageBindingContext == null)
            {
                return;
            }

            ViewModel.ScorePageBindingContext.DisableCapture();
        }

        private void EnableCapture()
        {
            ViewModel.ScorePageBindingContext.EnableCapture();
        }

        public async Task<bool> ShouldNavigateAsync(NavigationType navigationType)
        {
            if (navigationType != NavigationType.NavigateBackwards && navigationType != NavigationType.NavigateForward)
            {
                return true;
            }

            await ViewModel.CloseScore();

            return true;
        }

        /// <summary>
        /// The hosted view shows under the name.
        /// </summary>
        private void SetView(NSView view, string name)
        {
            view.Identifier = name ?? string.Empty;
            Title = name ?? string.Empty;
        }

        /// <summary>
        /// The views of the viewer are taken out and released.
        /// </summary>
        private void SubviewsDispose()
        {
            foreach (var subview in View.Subviews)
            {
                subview.RemoveFromSuperview();
                subview.Dispose();
            }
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
