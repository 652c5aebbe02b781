/*
 * Drives the main window's toolbar for the current view model type: it shows or hides edit, done
 * and context-menu buttons, and takes the back/forward control and help button out of their stack
 * views or puts them back. Tab and back/forward clicks go through the _onNavigate callback. Only
 * after that callback finishes do the tab handlers update the labels and images. Controls come
 * from XIB outlets, and AwakeFromNib adds the help button and window event handlers. OnNavigate
 * must be set before any click handler runs, because calling a null delegate throws.
 * SubscribeToolbarHandlers and UnsubscribeToolbarHandlers attach and detach the click handlers as
 * a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Tabs.MyLibrary;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Mac.Constants;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;
using ObjCRuntime;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac
{
    [Register("MainWindow")]
    public partial class MainWindow : NSWindow
    {
        /// <summary>
        /// Created in AwakeFromNib and null before it runs.
        /// </summary>
        RoundedButton _btnHelp;

        /// <summary>
        /// Handed out as-is by ActivePopups. This class never adds or removes entries, so callers
        /// keep it up to date.
        /// </summary>
        readonly List<BasePopupView> _activePopups = new List<BasePopupView>();
        /// <summary>
        /// Handed out as-is by ActiveAlerts. Like the popup list, only callers fill it.
        /// </summary>
        readonly List<NSAlert> _activeAlerts = new List<NSAlert>();
        /// <summary>
        /// Navigation callback set through the write-only OnNavigate. GoToSpecificPage and
        /// GoBackForward await it and ignore its bool result.
        /// </summary>
        Func<NavigationType, Task<bool>> _onNavigate;

        /// <summary>
        /// This and the other control and constraint fields are filled by the matching [Outlet]
        /// setters when the window loads from its XIB.
        /// </summary>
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

        /// <summary>
        /// Returns the live list itself, so every holder sees the same changes.
        /// </summary>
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

        /// <summary>
        /// Plain flags that are stored for callers; this class does not read them.
        /// </summary>
        public bool PreviousSongEnabled { get; set; }
        public bool NextSongEnabled { get; set; }

        public Func<NavigationType, Task<bool>> OnNavigate
        {
            set => _onNavigate = value;
        }

        #region Constructors

        /// <summary>
        /// Creates a titled, closable, miniaturizable, resizable utility window with a buffered
        /// backing store and no deferred creation.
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
        /// Runs after the XIB outlets are connected, so _viewBtnHelp is available as the button's
        /// container. KeyDownEvent notifications are routed to HandleKeyDownNotification.
        /// </summary>
        public override void AwakeFromNib()
        {
            WillClose += MainWindow_WillClose;
            DidMiniaturize += MainWindow_DidMiniaturize;
            DidDeminiaturize += MainWindow_DidDeminiaturize;
            NSNotificationCenter.DefaultCenter.AddObserver(new NSString("KeyDownEvent"), HandleKeyDownNotification);

            // The help button is made in code and placed into its toolbar placeholder.
            BtnHelp = new RoundedButton();
            _viewBtnHelp.AddSubviewFillXY(BtnHelp);

            // Only changes the frame on systems older than Mojave.
            SetToolbarWidthOnPreMojave();
        }

        /// <summary>
        /// Removes only itself. The miniaturize handlers and the notification observer stay
        /// registered.
        /// </summary>
        void MainWindow_WillClose(object sender, EventArgs e)
        {
            WillClose -= MainWindow_WillClose;
        }

        /// <summary>
        /// Caps the main toolbar item at 40 by 48 points.
        /// </summary>
        void CustomizeToolbarForCurrentPlatform()
        {
            _mainToolbarItem.MaxSize = new CGSize { Width = 40, Height = 48 };
        }

        void MainWindow_DidMiniaturize(object sender, EventArgs e)
        {
        }

        void MainWindow_DidDeminiaturize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On systems before Mojave, sets the window width to 1250 points while keeping its origin
        /// and height. The two true arguments redisplay and animate the change.
        /// </summary>
        void SetToolbarWidthOnPreMojave()
        {
            if (!SystemVersionChecker.IsGreaterOrEqualThanMojave)
            {
                var currentRect = Frame;
                currentRect.Width = 1250;
                SetFrame(currentRect, true, true);
            }
        }

        /// <summary>
        /// The context-menu button is always switched off first, whatever the type. The
        /// score-viewer branch takes back/forward and help out of their stack views. Only the
        /// MyLibrary and SearchEx branches put them back, so a later move to a type in the final
        /// branch leaves them out.
        /// </summary>
        public void ConfigureButtons(Type viewModelType)
        {
            _btnContextMenu.State = NSCellStateValue.Off;

            if (viewModelType == typeof(MyLibraryViewModel))
            {
                // Shows edit and the context menu, then restores back/forward and help if the
                // score viewer took them out.
                ActiveAccountSectionToolbar();
                strongToolbarControl();
            }
            else if (viewModelType == typeof(SearchExViewModel))
            {
                // Hides edit and done but leaves the context menu's visibility as it was.
                ActiveSearchSectionToolbar();
                strongToolbarControl();
            }
            else if (viewModelType == typeof(FormsScoreViewerViewModel))
            {
                // Nothing is hidden here, so the edit, done and context-menu buttons keep their
                // current visibility.
                _stackToolbar.RemoveArrangedSubview(SegmentControlBackForward);
                _rightButtonsStackViewContainer.RemoveArrangedSubview(_viewBtnHelp);
            }
            else if (viewModelType == typeof(PlaylistViewModel) || viewModelType == typeof(Core.ViewModels.Playlist.PlaylistEditViewModel)
                || viewModelType == typeof(Core.ViewModels.Search.FilterSelectionViewModel))
            {
                // The playlist and filter screens keep the edit, done and menu buttons their view's toolbar shows.
            }
            else
            {
                // Any view model type not matched above hides edit, done and the context menu,
                // leaving back/forward as the only control.
                ActiveOnlyBackForwardToolbar();
            }
        }

        /// <summary>
        /// The You tab: editing and the context menu beside back/forward.
        /// </summary>
        void ActiveAccountSectionToolbar()
        {
            _btnEdit.Hidden = false;
            _btnDone.Hidden = true;
            _btnContextMenu.Hidden = false;
        }

        /// <summary>
        /// The Search tab: no editing; the context menu button as the search screen's view sets it.
        /// </summary>
        void ActiveSearchSectionToolbar()
        {
            _btnEdit.Hidden = true;
            _btnDone.Hidden = true;
        }

        void ActiveOnlyBackForwardToolbar()
        {
            _btnEdit.Hidden = true;
            _btnDone.Hidden = true;
            _btnContextMenu.Hidden = true;
        }

        /// <summary>
        /// Puts back/forward and help back in their stack views, where the score viewer took them
        /// out.
        /// </summary>
        void strongToolbarControl()
        {
            // The Contains checks stop repeat calls from adding duplicates. Back/forward goes back
            // first, at index 0, and help is appended at the end.
            if (!_stackToolbar.ArrangedSubviews.Contains(SegmentControlBackForward))
                _stackToolbar.InsertArrangedSubview(SegmentControlBackForward, 0);
            if (!_rightButtonsStackViewContainer.ArrangedSubviews.Contains(_viewBtnHelp))
                _rightButtonsStackViewContainer.AddArrangedSubview(_viewBtnHelp);
        }

        /// <summary>
        /// Each call adds another set of handlers. Calling it twice without
        /// UnsubscribeToolbarHandlers would make one click navigate twice.
        /// </summary>
        public void SubscribeToolbarHandlers()
        {
            BtnTabDiscover.Activated += GoToDiscover;
            BtnTabYou.Activated += GoToProfile;
            BtnTabSearch.Activated += GoToSearch;
            SegmentControlBackForward.Activated += GoBackForward;
        }

        public void UnsubscribeToolbarHandlers()
        {
            // The toolbar and the item's view are cleared before the handlers are detached.
            // ReleaseDesignerOutlets runs last.
            Toolbar = null;
            _mainToolbarItem.View = null;

            BtnTabDiscover.Activated -= GoToDiscover;
            BtnTabYou.Activated -= GoToProfile;
            BtnTabSearch.Activated -= GoToSearch;
            SegmentControlBackForward.Activated -= GoBackForward;

            MvxLog.Instance.Info("Unsubscribed in MainWindow -> UnsubscribeToolbarHandlers()");
            ReleaseDesignerOutlets();
        }

        /// <summary>
        /// Always returns true, whatever _onNavigate reports.
        /// </summary>
        async System.Threading.Tasks.Task<bool> GoToSpecificPage(NavigationType navigationType)
        {
            // The callback is awaited, so its exceptions reach the tab handlers, and a null
            // _onNavigate throws here.
            await _onNavigate(navigationType);

            return true;
        }

        /// <summary>
        /// Navigates to the tab's own page, and only updates the labels and images after it has
        /// finished.
        /// </summary>
        async void GoToDiscover(object sender, EventArgs e)
        {
            // As an async void handler, if navigation throws, the label and image updates below
            // are skipped.
            await GoToSpecificPage(NavigationType.Discovery);

            // All three labels are reset to their resource texts. The clicked tab gets its
            // selected image and the other two get the Unselected image.
            _lblBtnDiscover.StringValue = AppResource.Discover;
            _lblBtnSearch.StringValue = AppResource.Search;
            _lblBtnYou.StringValue = AppResource.You;
            _discoverTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.DiscoverSelected);
            _searchTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
            _youTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
        }

        async void GoToProfile(object sender, EventArgs e)
        {
            await GoToSpecificPage(NavigationType.You);

            // Same pattern as GoToDiscover, with the You tab selected.
            _lblBtnYou.StringValue = AppResource.You;
            _lblBtnDiscover.StringValue = AppResource.Discover;
            _lblBtnSearch.StringValue = AppResource.Search;
            _youTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.YouSelected);
            _discoverTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
            _searchTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
        }

        async void GoToSearch(object sender, EventArgs e)
        {
            await GoToSpecificPage(NavigationType.Search);

            // Same pattern, with the Search tab's image set as shown below.
            _lblBtnSearch.StringValue = AppResource.Search;
            _lblBtnDiscover.StringValue = AppResource.Discover;
            _lblBtnYou.StringValue = AppResource.You;
            _searchTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.DiscoverSelected);
            _discoverTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
            _youTabButton.Image = NSImage.ImageNamed(ImagesConstants.MenuTabsImages.Unselected);
        }

        async void GoBackForward(object sender, EventArgs e)
        {
            // Segment 0 navigates backwards and segment 1 forwards. Any other index, such as -1
            // for no selection, navigates nowhere but still clears the selection below.
            switch (SegmentControlBackForward.SelectedSegment)
            {
                case 0:
                    await _onNavigate(NavigationType.NavigateBackwards);
                    break;
                case 1:
                    await _onNavigate(NavigationType.NavigateForward);
                    break;
            }

            SegmentControlBackForward.SelectedSegment = -1; // Because not highlight button
        }

        /// <summary>
        /// The Outlet setters are write-only. Their names are the connection names the XIB uses, so
        /// renaming one breaks its connection.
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

        void ReleaseDesignerOutlets()
        {
        }

        #endregion

        class GestureRecognizerDelegate : NSGestureRecognizerDelegate
        {
        }

        /// <summary>
        /// Receives the KeyDownEvent notifications registered in AwakeFromNib. Its body is empty,
        /// so they have no effect here.
        /// </summary>
        void HandleKeyDownNotification(NSNotification notification)
        {
        }
    }
}
