using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Analytics.AppCenter;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Profile;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Services.Navigation;
using Wellevia.ClientApp.Mac.ViewModels;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.ClientApp.Mac.Views.Toolbar;
using ObjCRuntime;

namespace Wellevia.ClientApp.Mac
{
    [Register("MainWindow")]
    public partial class MainWindow : NSWindow
    {
        /// <summary>
        /// Exposed through BtnHelp, whose setter is private, so only this class can replace it.
        /// </summary>
        RoundedButton _btnHelp;

        /// <summary>
        /// The window keeps these lists, and callers reach them through ActivePopups and
        /// ActiveAlerts, which return the same list instances and not copies.
        /// </summary>
        readonly List<BasePopupView> _activePopups = new List<BasePopupView>();
        readonly List<NSAlert> _activeAlerts = new List<NSAlert>();
        /// <summary>
        /// Set through the write-only OnNavigate property. GoToSpecificPage, GoBackForward and the
        /// tab handlers call it without a null check, so it must be assigned before
        /// SubscribeToolbarHandlers wires the buttons.
        /// </summary>
        Func<NavigationType, Task<bool>> _onNavigate;

        NSButton _btnContextMenu;
        NSButton _btnDone;
        NSButton _btnEdit;
        NSButton _youTabButton;

        NSLayoutConstraint _discoveryWidthConstraint;

        NSStackView _discoveryStackViewContainer;

        NSLayoutConstraint _discoveryHeightConstraint;

        NSSegmentedControl _goBackOrForward;

        NSTextField _lblBtnDiscover;

        NSTextField _lblBtnYou;
        NSTextField _lblBtnSearch;

        NSToolbarItem _mainToolbarItem;

        NSLayoutConstraint _myLibraryWidthConstraint;

        NSStackView _myLibraryStackViewContainer;

        NSLayoutConstraint _myLibraryHeightConstraint;

        NSStackView _searchStackViewContainer;

        NSStackView _stackToolbar;

        NSButton _searchTabButton;

        NSLayoutConstraint _searchWidthConstraint;

        NSStackView _rightButtonsStackViewContainer;

        NSLayoutConstraint _searchHeightConstraint;

        NSStackView _navigationStackViewContainer;

        NSView _viewBtnHelp;

        NSButton _discoverTabButton;

        public List<BasePopupView> ActivePopups => _activePopups;

        public List<NSAlert> ActiveAlerts => _activeAlerts;

        public NSButton BtnContextMenu => _btnContextMenu;
        public NSButton BtnDone => _btnDone;
        public NSButton BtnEdit => _btnEdit;
        public NSSegmentedControl SegmentControlBackForward => _goBackOrForward;
        public NSButton BtnTabDiscover => _discoverTabButton;
        public NSButton BtnTabYou => _youTabButton;
        public NSButton BtnTabSearch => _searchTabButton;

        public NSTextField LblBtnTabDiscover => _lblBtnDiscover;
        public NSTextField LblBtnTabYou => _lblBtnYou;
        public NSTextField LblBtnTabSearch => _lblBtnSearch;

        public RoundedButton BtnHelp
        {
            get => _btnHelp;
            private set => _btnHelp = value;
        }

        public Func<NavigationType, Task<bool>> OnNavigate
        {
            set => _onNavigate = value;
        }

        #region Constructors

        /// <summary>
        /// The -2001 width and height are passed to the base NSWindow constructor as given.
        /// </summary>
        [Export("init")]
        public MainWindow() : base(new CGRect(0, 0, -2001, -2001), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable | NSWindowStyle.Utility, NSBackingStore.Buffered, false)
        {
        }

        // Called when created from unmanaged code
        public MainWindow(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public MainWindow(NSCoder coder) : base(coder)
        {
        }

        #endregion

        /// <summary>
        /// Runs after the outlets are connected, so the window events and the "KeyDownEvent"
        /// observer are attached only once the nib has loaded.
        /// </summary>
        public override void AwakeFromNib()
        {
            WillClose += MainWindow_WillClose;
            DidMiniaturize += MainWindow_DidMiniaturize;
            DidDeminiaturize += MainWindow_DidDeminiaturize;
            NSNotificationCenter.DefaultCenter.AddObserver(new NSString("KeyDownEvent"), HandleKeyDownNotification);

            // Done last, after the handlers are hooked up, so the resize goes through the normal
            // window frame path.
            SetToolbarWidthOnPreMojave();
        }

        void MainWindow_WillClose(object sender, EventArgs e)
        {
            // Detaches itself so that a second close notification does not send the app-closed
            // event again.
            WillClose -= MainWindow_WillClose;

            Mvx.IoCProvider.Resolve<IAppClosedEvent>().SendEventToAllObservers();
        }

        void CustomizeToolbarForCurrentPlatform()
        {
            _mainToolbarItem.MaxSize = new CGSize { Width = 40, Height = 48 };
        }

        void MainWindow_DidMiniaturize(object sender, EventArgs e)
        {
            Mvx.IoCProvider.Resolve<IAppEvents>().SendAppActivatedEventToAllObservers(false);
        }

        void MainWindow_DidDeminiaturize(object sender, EventArgs e)
        {
            Mvx.IoCProvider.Resolve<IAppEvents>().SendAppActivatedEventToAllObservers(true);
        }

        /// <summary>
        /// Before macOS 10.14 the window is forced to 1250 points wide and the change is animated.
        /// On 10.14 and later the frame is left as loaded.
        /// </summary>
        void SetToolbarWidthOnPreMojave()
        {
            if (!Dependencies.NativeHelper.IsMacOsMinimumVersion(10, 14, 0))
            {
                var currentRect = Frame;
                currentRect.Width = 1250;
                SetFrame(currentRect, true, true);
            }
        }

        /// <summary>
        /// Resets the context menu button to Off, then rearranges the toolbar for the view model
        /// type being shown. Any type not listed falls back to the back/forward-only layout.
        /// </summary>
        public void ConfigureButtons(Type viewModelType)
        {
            _btnContextMenu.State = NSCellStateValue.Off;

            if (viewModelType == typeof(ProfileViewModel))
            {
                ActiveAccountSectionToolbar();
                strongToolbarControl();
            }
            else if (viewModelType == typeof(SearchMusicViewModel))
            {
                ActiveSearchSectionToolbar();
                strongToolbarControl();
            }
            else if (viewModelType == typeof(ViewScoreViewModel))
            {
                // For the score viewer, back/forward and help are taken out of their stack views
                // instead of being switched by a helper method.
                _stackToolbar.RemoveArrangedSubview(SegmentControlBackForward);
                _rightButtonsStackViewContainer.RemoveArrangedSubview(_viewBtnHelp);
            }
            else if (viewModelType == typeof(ViewReaderViewModel))
            {
                ActiveOnlyBackForwardToolbar();
                strongToolbarControl();
            }
            else
            {
                ActiveOnlyBackForwardToolbar();
            }
        }

        public void SubscribeToolbarHandlers()
        {
            BtnTabDiscover.Activated += GoToDiscover;
            BtnTabYou.Activated += GoToProfile;
            BtnTabSearch.Activated += GoToSearch;
            SegmentControlBackForward.Activated += GoBackForward;
        }

        /// <summary>
        /// Order matters here. The toolbar and the item view are detached before the handlers are
        /// removed and the outlets released, so nothing is left pointing at views after release.
        /// </summary>
        public void UnsubscribeToolbarHandlers()
        {
            Toolbar = null;
            _mainToolbarItem.View = null;

            BtnTabDiscover.Activated -= GoToDiscover;
            BtnTabYou.Activated -= GoToProfile;
            BtnTabSearch.Activated -= GoToSearch;
            SegmentControlBackForward.Activated -= GoBackForward;

            Helpers.Logging.Log("Unsubscribed in MainWindow -> UnsubscribeToolbarHandlers()");
            ReleaseDesignerOutlets();
        }

        /// <summary>
        /// Always returns true, whatever _onNavigate reports. The request page is reset only after
        /// the navigation has been awaited.
        /// </summary>
        async System.Threading.Tasks.Task<bool> GoToSpecificPage(NavigationType navigationType)
        {
            await _onNavigate(navigationType);

            Views.MainView.ResetCurrentRequestPage();

            return true;
        }

        /// <summary>
        /// Navigates to BrowseScores first and then to the tab's own page, and only updates the
        /// labels and images after both have finished.
        /// </summary>
        async void GoToDiscover(object sender, EventArgs e)
        {
            await GoToSpecificPage(NavigationType.BrowseScores);
            await GoToSpecificPage(NavigationType.Discovery);

            _lblBtnDiscover.StringValue = Internationalization.Translations.Discover.Value;
            _lblBtnSearch.StringValue = Internationalization.Translations.Search.Value;
            _lblBtnYou.StringValue = Internationalization.Translations.You.Value;
            _discoverTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.DiscoverSelected);
            _searchTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
            _youTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);

            // Off iPad, the last two history entries are removed before Discover is added. The
            // Any() check only guarantees one entry, so with a single entry the second Last() call
            // throws.
            if (!Mvx.IoCProvider.Resolve<ICurrentPlatform>().IsiPad() &&
                Mvx.IoCProvider.Resolve<INavigationService>().History.Any())
            {
                Mvx.IoCProvider.Resolve<INavigationService>().History.Remove(Mvx.IoCProvider.Resolve<INavigationService>().History.Last());
                Mvx.IoCProvider.Resolve<INavigationService>().History.Remove(Mvx.IoCProvider.Resolve<INavigationService>().History.Last());
            }
            Mvx.IoCProvider.Resolve<INavigationService>().History.Add(new Core.Models.Navigation.WelleviaPage
            {
                MenuItem = new MenuItem { Name = Internationalization.Translations.Discover.Value },
                ViewModel = typeof(DiscoveryViewModel),
                Parameter = null
            });

            if (Mvx.IoCProvider.Resolve<INavigationService>().IsCurrentHomeOptionSameMenuItem 
                                                                                || 
                Dependencies.UserState.IsCarouselNavigationEnabled)
            {
                // Not awaited. The flag reset below runs straight away, without waiting for the
                // Clean navigation to finish.
                _onNavigate(NavigationType.Clean);
                Mvx.IoCProvider.Resolve<INavigationService>().IsCurrentHomeOptionSameMenuItem = false;
                if (Dependencies.UserState.IsCarouselNavigationEnabled)
                {
                    Dependencies.UserState.IsCarouselNavigationEnabled = false;
                }
            }
        }

        async void GoToProfile(object sender, EventArgs e)
        {
            await GoToSpecificPage(NavigationType.BrowseScores);
            await GoToSpecificPage(NavigationType.You);

            _lblBtnYou.StringValue = Internationalization.Translations.You.Value;
            _lblBtnDiscover.StringValue = Internationalization.Translations.Discover.Value;
            _lblBtnSearch.StringValue = Internationalization.Translations.Search.Value;
            _youTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.YouSelected);
            _discoverTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
            _searchTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);

            // Profile drops only one history entry, through HistoryPop, while Discover drops two.
            Mvx.IoCProvider.Resolve<INavigationService>().HistoryPop();
            Mvx.IoCProvider.Resolve<INavigationService>().History.Add(new Core.Models.Navigation.WelleviaPage
            {
                MenuItem = new MenuItem { Name = Internationalization.Translations.You.Value },
                ViewModel = typeof(ProfileViewModel),
                Parameter = null
            });

            if (Mvx.IoCProvider.Resolve<INavigationService>().IsCurrentHomeOptionSameMenuItem 
                                                                                ||
                Dependencies.UserState.IsCarouselNavigationEnabled)
            {
                _onNavigate(NavigationType.Clean);
                Mvx.IoCProvider.Resolve<INavigationService>().IsCurrentHomeOptionSameMenuItem = false;
                if (Dependencies.UserState.IsCarouselNavigationEnabled)
                {
                    Dependencies.UserState.IsCarouselNavigationEnabled = false;
                }
            }
        }

        async void GoToSearch(object sender, EventArgs e)
        {
            await GoToSpecificPage(NavigationType.BrowseScores);
            await GoToSpecificPage(NavigationType.Search);

            _lblBtnSearch.StringValue = Internationalization.Translations.Search.Value;
            _lblBtnDiscover.StringValue = Internationalization.Translations.Discover.Value;
            _lblBtnYou.StringValue = Internationalization.Translations.You.Value;
            // The Search tab is given the DiscoverSelected image here.
            _searchTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.DiscoverSelected);
            _discoverTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
            _youTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);

            // Search adds its entry without removing anything from history first.
            Mvx.IoCProvider.Resolve<INavigationService>().History.Add(new Core.Models.Navigation.WelleviaPage
            {
                MenuItem = new MenuItem { Name = Internationalization.Translations.Search.Value },
                ViewModel = typeof(SearchMusicViewModel),
                Parameter = null
            });
            if (Mvx.IoCProvider.Resolve<INavigationService>().IsCurrentHomeOptionSameMenuItem 
                                                                                ||
                Dependencies.UserState.IsCarouselNavigationEnabled)
            {
                _onNavigate(NavigationType.Clean);
                Mvx.IoCProvider.Resolve<INavigationService>().IsCurrentHomeOptionSameMenuItem = false;
                if (Dependencies.UserState.IsCarouselNavigationEnabled)
                {
                    Dependencies.UserState.IsCarouselNavigationEnabled = false;
                }
            }

        }

        async void GoBackForward(object sender, EventArgs e)
        {
            // Segment 0 means back and segment 1 means forward. Any other index skips navigation
            // but still clears the selection.
            switch (SegmentControlBackForward.SelectedSegment)
            {
                case 0:
                    await _onNavigate(NavigationType.Back);
                    break;
                case 1:
                    await _onNavigate(NavigationType.Forward);
                    break;
            }

            // -1 deselects both segments, so the control works like a pair of push buttons.
            SegmentControlBackForward.SelectedSegment = -1; // Because not highlight button
        }

        /// <summary>
        /// Outlets are write-only and are set by the nib loader. Code reads them through the
        /// backing fields or the public getters.
        /// </summary>
        [Outlet]
        NSButton btnContextMenu
        {
            set => _btnContextMenu = value;
        }

        [Outlet]
        NSButton btnDone
        {
            set => _btnDone = value;
        }

        [Outlet]
        NSButton btnEdit
        {
            set => _btnEdit = value;
        }

        [Outlet]
        NSButton Discover_Tab_Button
        {
            set => _discoverTabButton = value;
        }

        [Outlet]
        NSLayoutConstraint discoveryHeightConstraint
        {
            set => _discoveryHeightConstraint = value;
        }

        [Outlet]
        NSStackView discoveryStackViewContainer
        {
            set => _discoveryStackViewContainer = value;
        }

        [Outlet]
        NSLayoutConstraint discoveryWidthConstraint
        {
            set => _discoveryWidthConstraint = value;
        }

        [Outlet]
        NSSegmentedControl GoBackOrForward
        {
            set => _goBackOrForward = value;
        }

        [Outlet]
        NSTextField lblBtnDiscover
        {
            set => _lblBtnDiscover = value;
        }

        [Outlet]
        NSTextField lblBtnSearch
        {
            set => _lblBtnSearch = value;
        }

        [Outlet]
        NSTextField lblBtnYou
        {
            set => _lblBtnYou = value;
        }

        [Outlet]
        NSToolbarItem mainToolbarItem
        {
            set => _mainToolbarItem = value;
        }

        [Outlet]
        NSLayoutConstraint myLibraryHeightConstraint
        {
            set => _myLibraryHeightConstraint = value;
        }

        [Outlet]
        NSStackView myLibraryStackViewContainer
        {
            set => _myLibraryStackViewContainer = value;
        }

        [Outlet]
        NSLayoutConstraint myLibraryWidthConstraint
        {
            set => _myLibraryWidthConstraint = value;
        }

        [Outlet]
        NSStackView navigationStackViewContainer
        {
            set => _navigationStackViewContainer = value;
        }

        [Outlet]
        NSStackView rightButtonsStackViewContainer
        {
            set => _rightButtonsStackViewContainer = value;
        }

        [Outlet]
        NSButton Search_Tab_Button
        {
            set => _searchTabButton = value;
        }

        [Outlet]
        NSLayoutConstraint searchHeightConstraint
        {
            set => _searchHeightConstraint = value;
        }

        [Outlet]
        NSStackView searchStackViewContainer
        {
            set => _searchStackViewContainer = value;
        }

        [Outlet]
        NSLayoutConstraint searchWidthConstraint
        {
            set => _searchWidthConstraint = value;
        }

        [Outlet]
        NSStackView stackToolbar
        {
            set => _stackToolbar = value;
        }

        [Outlet]
        NSView viewBtnHelp
        {
            set => _viewBtnHelp = value;
        }

        [Outlet]
        NSButton You_Tab_Button
        {
            set => _youTabButton = value;
        }

        #region ReleaseDesignerOutlets

        /// <summary>
        /// Has no body, so UnsubscribeToolbarHandlers leaves the backing fields set.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
        }

        #endregion

        class GestureRecognizerDelegate : NSGestureRecognizerDelegate
        {
        }

        /// <summary>
        /// Any notification Object that is not an NSEvent reaches the handler as null.
        /// </summary>
        void HandleKeyDownNotification(NSNotification notification)
        {
            Mvx.IoCProvider.Resolve<IKeyDownEventHandler>().KeyDownEvent(notification.Object as NSEvent);
        }
    }
}
