/*
 * Popup views for the Mac client, each passing its own registered name to its base constructor,
 * wiring its outlets and overriding ViewContent, InitializeCustomViews and InitializeBindings. The
 * biography popup shows a title and a text, and turns a click on its discover-more link into a
 * search that closes the popup. The tutorial popup lists tutorials, plays the selected one and
 * keeps a key-value observer on the player's TimeControlStatus, using a flag so the observer is
 * added and removed in step with appearing, disappearing and URL changes. The navigator popup
 * hosts two tab pages whose controllers are built lazily and rebuilt when its view model asks; the
 * parts tab is one of them.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Plugin.Visibility;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers.Converters;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using System;
using System.Linq;
using Wellevia.ClientApp.Mac.TableSources.Cells;
using Wellevia.ClientApp.Mac.Views.MyLibrary;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under its C# name.
    /// </summary>
    [Register(nameof(FullBiographyArtistPopup))]
    public class FullBiographyArtistPopup : BasePopupView
    {
        public FullBiographyArtistPopup() : base(nameof(FullBiographyArtistPopup))
        {
        }

        [Outlet]
        private NSTextField ArtistLbl { set; get; }
        [Outlet]
        private NSTextView BiographyTxtV { set; get; }
        [Outlet]
        private ViewWithCommand CancelClickAreaView { set; get; }
        [Outlet]
        private NSImageView CancelImg { set; get; }
        [Outlet]
        private ViewWithCommand MyViewContent { set; get; }

        protected override ViewWithCommand ViewContent { get { return MyViewContent; } }

        protected override void InitializeCustomViews()
        {
            // Entering and leaving the close area swap between two icons, so the normal icon
            // returns once the pointer leaves.
            CancelClickAreaView.AddMouseEnteredAction(() =>
            {
                CancelImg.Image = NSImage.ImageNamed("popup_close_icon_mouse_on.png");
            });
            CancelClickAreaView.AddMouseExitedAction(() =>
            {
                CancelImg.Image = NSImage.ImageNamed("popup_close_icon.png");
            });
            // Returning true tells AppKit the link click was handled here; returning false leaves
            // it to the text view's default link handling.
            BiographyTxtV.LinkClicked = (textView, url, charIndex) =>
            {
                // The cast assumes a DescriptionViewModel; any other view model throws
                // InvalidCastException at click time, not when the popup opens.
                var coreVm = ((DescriptionViewModel)ViewModel);
                // Only a link whose URL text equals DiscoverMoreText exactly (ordinal,
                // case-sensitive string.Equals) is taken over; a null URL falls through to false.
                if (url != null && url.ToString().Equals(coreVm.DiscoverMoreText))
                {
                    // The same Fbio.DiscoverMore term fills the menu text, the search text and the
                    // query, escaped by Uri.EscapeUriString; for a term "a b" the Url becomes
                    // "/api/search?q=a%20b".
                    coreVm.SearchCommand.Execute(new SearchArgs
                    {
                        MenuSearchText = coreVm.Fbio.DiscoverMore,
                        SearchString = coreVm.Fbio.DiscoverMore,
                        Url = "/api/search?q=" + Uri.EscapeUriString(coreVm.Fbio.DiscoverMore)
                    });
                    // The search runs before the close; if CloseCommand is null, nothing closes
                    // but the click still counts as handled.
                    CloseCommand?.Execute(null);
                    return true;
                }
                return false;
            };
        }

        /// <summary>
        /// The subject's name and its text show; the cancel area closes the popup.
        /// </summary>
        protected override void InitializeBindings()
        {
            // Bindings in the set take effect only once Apply is called after the last Bind.
            var set = this.CreateBindingSet<FullBiographyArtistPopup, DescriptionViewModel>();
            set.Bind(ArtistLbl).To(vm => vm.TitleHeader);
            set.Bind(BiographyTxtV).For(v => v.Value).To(vm => vm.Description);
            set.Apply();
            // Assigned directly rather than bound, so the area keeps whatever CloseCommand holds
            // at this point.
            CancelClickAreaView.Command = CloseCommand;
        }
    }


    [Register(nameof(TutorialPopup))]
    public class TutorialPopup : BasePopupView
    {
        public TutorialPopup() : base(nameof(TutorialPopup))
        {
        }

        [Outlet]
        private ViewWithCommand CancelClickAreaView { set; get; }
        [Outlet]
        private NSImageView CancelImg { set; get; }
        public nint IndexToScroll;
        [Outlet]
        private ViewWithCommand PopupContentView { get; set; }
        [Outlet]
        private NSProgressIndicator ProgressIndicatorView { get; set; }
        [Outlet]
        private NSTextField TitleLbl { get; set; }
        [Outlet]
        private NSTableView TutorialsTableView { get; set; }
        [Outlet]
        private TutorialAVPlayerView VideoPlayerView { get; set; }

        private NSString _timeControlStatusKeyPath;
        private bool _isObservingTimeControlStatus;
        protected override ViewWithCommand ViewContent { get { return PopupContentView; } }

        /// <summary>
        /// One row a tutorial of the area, a click on it plays it; the cancel area closes the popup.
        /// </summary>
        protected override void InitializeBindings()
        {
            // Each TutorialItemViewModel in Tutorials gets a TutorialCell row; the cast requires a
            // TutorialViewModel.
            TutorialsTableView.Source = LibraryItemsTableSource<TutorialItemViewModel, TutorialCell>.Create(TutorialsTableView, ((TutorialViewModel)ViewModel).Tutorials);
            CancelClickAreaView.Command = CloseCommand;
        }

        protected override void InitializeCustomViews()
        {
            // The chosen tutorial (else the first) plays as the popup opens, so the player is there
            // to be observed.
            var tutorials = ((TutorialViewModel)ViewModel).Tutorials;
            (tutorials.FirstOrDefault(t => t.IsSelected) ?? tutorials.FirstOrDefault())?.SelectTutorialCommand.Execute(null);
            // CurrentUrl is read only after the selection command above has run, so it is meant to
            // reflect that selection.
            VideoPlayerView.TutorialURL = ((TutorialViewModel)ViewModel).CurrentUrl;
            VideoPlayerView.VideoName = TitleLbl;
            VideoPlayerView.TutorialName = tutorials.FirstOrDefault(t => t.IsSelected)?.Title;
            // The progress indicator's layer is moved into the player's content overlay;
            // TryingToSeek shows it and IsReadyToPlay hides it again.
            VideoPlayerView.ContentOverlayView.Layer.AddSublayer(ProgressIndicatorView.Layer);
            VideoPlayerView.TryingToSeek = () => ProgressIndicatorView.Hidden = false;
            VideoPlayerView.IsReadyToPlay = () => ProgressIndicatorView.Hidden = true;
             // This one NSString instance is kept for every later AddObserver and RemoveObserver,
             // and for the key-path test in ObserveValue.
             _timeControlStatusKeyPath = new NSString(nameof(VideoPlayerView.Player.TimeControlStatus));
            // With Initial, KVO reports the current value at once; with New, the change dictionary
            // carries the new value under ChangeNewKey, which ObserveValue reads.
            VideoPlayerView.Player.AddObserver(this, _timeControlStatusKeyPath, NSKeyValueObservingOptions.New | NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            // KVO throws when removing an observer that is not registered, so this flag guards
            // every removal and prevents double registration.
            _isObservingTimeControlStatus = true;
            CancelClickAreaView.AddMouseEnteredAction(() =>
            {
                CancelImg.Image = NSImage.ImageNamed("tutorial_close;popupClose.png");
            });
            CancelClickAreaView.AddMouseExitedAction(() =>
            {
                CancelImg.Image = NSImage.ImageNamed("tutorial_close;popupClose.png");
            });
            // View model changes are handed to OnViewModelPropertyChanged for the lifetime of the
            // view model.
            ViewModel.PropertyChanged += (s, e) => { this.OnViewModelPropertyChanged(s, e); };
        }

        /// <summary>
        /// The chosen tutorial's video plays, under its name.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only CurrentUrl changes matter; the type pattern also guards the cast.
            if (e.PropertyName == nameof(TutorialViewModel.CurrentUrl) && ViewModel is TutorialViewModel tutorial)
            {
                // The observer moves to the new player that the tutorial's URL makes.
                if (_isObservingTimeControlStatus)
                    VideoPlayerView.Player.RemoveObserver(this, _timeControlStatusKeyPath);
                VideoPlayerView.TutorialURL = tutorial.CurrentUrl;
                // The observer is re-added only if it was active, so after ViewDidDisappear has
                // cleared the flag the new player stays unobserved until ViewDidAppear.
                if (_isObservingTimeControlStatus)
                    VideoPlayerView.Player.AddObserver(this, _timeControlStatusKeyPath, NSKeyValueObservingOptions.New | NSKeyValueObservingOptions.Initial, IntPtr.Zero);
                // The name comes from the selected item, and is null when none is selected.
                VideoPlayerView.TutorialName = tutorial.Tutorials.FirstOrDefault(t => t.IsSelected)?.Title;
            }
        }

        public override void ViewDidAppear()
        {
            PopupContentView.Layer.BackgroundColor = ColorConverter.TryParseStringEnum("White", NSColor.White).CGColor;
            TitleLbl.Layer.BackgroundColor = ColorConverter.TryParseStringEnum("White", NSColor.White).CGColor;
            // This re-registers after a ViewDidDisappear; the null check covers an appearance
            // before InitializeCustomViews has created the key path.
            if (!_isObservingTimeControlStatus && _timeControlStatusKeyPath != null)
            {
                VideoPlayerView.Player.AddObserver(this, _timeControlStatusKeyPath, NSKeyValueObservingOptions.New | NSKeyValueObservingOptions.Initial, IntPtr.Zero);
                _isObservingTimeControlStatus = true;
            }
            base.ViewDidAppear();
        }

        public override void ViewDidDisappear()
        {
            // Clearing the flag keeps a later URL change or another disappearance from removing
            // the observer twice.
            if (_isObservingTimeControlStatus)
            {
                VideoPlayerView.Player.RemoveObserver(this, _timeControlStatusKeyPath);
                _isObservingTimeControlStatus = false;
            }
            base.ViewDidDisappear();
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, nint context)
        {
            // Notifications for any other key path are ignored here and are not passed to the base
            // class.
            if (keyPath == _timeControlStatusKeyPath)
            {
                // The new value arrives as an NSNumber holding the enum's integer value, which is
                // cast back to AVPlayerTimeControlStatus.
                var status = (AVFoundation.AVPlayerTimeControlStatus)((NSNumber)change.ValueForKey(NSObject.ChangeNewKey)).Int64Value;
                switch (status)
                {
                    case AVFoundation.AVPlayerTimeControlStatus.Playing:
                        break;

                    case AVFoundation.AVPlayerTimeControlStatus.Paused:
                        break;

                    case AVFoundation.AVPlayerTimeControlStatus.WaitingToPlayAtSpecifiedRate:
                        break;

                    default:
                        break;
                }
            }
        }
    }

    [Register(nameof(PrinterSelectionPopup))]
    public class PrinterSelectionPopup : BasePopupView
    {
        public PrinterSelectionPopup() : base(nameof(PrinterSelectionPopup))
        {
        }

		[Outlet]
		private Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand backgroundView { get; set; }
		[Outlet]
		private NSButton cancelButton { get; set; }
        [Outlet]
		private NSComboBox comboBox { get; set; }
        [Outlet]
		private NSTextField label { get; set; }
        [Outlet]
		private NSButton okButton { get; set; }

		/// <summary>
		/// The backgroundView outlet serves as the content view that BasePopupView works with.
		/// </summary>
		protected override ViewWithCommand ViewContent
        {
            get
            {
                return backgroundView;
            }
        }

        protected override void InitializeBindings()
        {
            // The combo box's selection event is hooked at binding time; no view model bindings
            // are made here.
            comboBox.SelectionChanged += ComboBox_SelectionChanged;
        }

        private void ComboBox_SelectionChanged(object sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// MvxViewFor ties this view to NavigatorPopupViewModel for MvvmCross view lookup.
    /// </summary>
    [Register(nameof(ScoreViewerNavigatorPopup))]
    [MvvmCross.Views.MvxViewFor(typeof(NavigatorPopupViewModel))]
    public class ScoreViewerNavigatorPopup : BasePopupView
    {
        public ScoreViewerNavigatorPopup() : base(nameof(ScoreViewerNavigatorPopup))
        {
        }


        [Outlet]
        private NSView bottomLine { get; set; }
        [Outlet]
        private ViewWithCommand Content { get; set; }
        [Outlet]
        private NSImageView noInternetIcon { get; set; }
        [Outlet]
        private NSView offlineView { get; set; }
        [Outlet]
        private NSView tabBarBottomLine { get; set; }
        [Outlet]
        private NSView TabButtonPlaceholder1 { get; set; }
        [Outlet]
        private NSView TabButtonPlaceholder2 { get; set; }
        [Outlet]
        private NSTabView TabView { get; set; }

        /// <summary>
        /// Both buttons are created in InitializeCustomViews; setting CurrentTab earlier
        /// dereferences them while still null in InternalSelectTab.
        /// </summary>
        private SearchTabbedButton _partsTabButton;
        private SearchTabbedButton _playlistsTabButton;

        private NavigatorTabType _currentTab;
        /// <summary>
        /// This write-only setter updates the selected button and page but does not build a tab
        /// controller or notify the view model.
        /// </summary>
        public NavigatorTabType CurrentTab
        {
            set
            {
                _currentTab = value;
                InternalSelectTab();
            }
        }

        /// <summary>
        /// The as-cast yields null for any other view model, and InitializeBindings dereferences it
        /// without a check.
        /// </summary>
        private NavigatorPopupViewModel TypedViewModel => ViewModel as NavigatorPopupViewModel;

        /// <summary>
        /// A click on the popup's view outside its controls closes it.
        /// </summary>
        protected override void InitializeBindings()
        {
            // Closing goes through the view model's own CloseCommand, not the base CloseCommand.
            Content.Command = TypedViewModel.CloseCommand;
        }

        protected override ViewWithCommand ViewContent
        {
            get
            {
                return Content;
            }
        }

        protected override void InitializeCustomViews()
        {
            // The click lambda reads the field when clicked, by which time it has been assigned.
            _partsTabButton = new SearchTabbedButton("Parts")
            {
                OnClickAction = () => OnTabButtonClick(_partsTabButton)
            };

            _playlistsTabButton = new SearchTabbedButton("Playlists")
            {
                OnClickAction = () => OnTabButtonClick(_playlistsTabButton)
            };

            // Each button is paired with its placeholder view, parts first, then playlists.
            var buttons = new[]
            {
                new Tuple<SearchTabbedButton, NSView>(_partsTabButton, TabButtonPlaceholder1),
                new Tuple<SearchTabbedButton, NSView>(_playlistsTabButton, TabButtonPlaceholder2)
            };

            foreach (var buttonView in buttons)
            {
                var button = buttonView.Item1;
                var place = buttonView.Item2;
                UIKitLikeExtensions.NSViewExtensions.AddSubviewFillXY(place, button);
                button.CompressionResistanceLevel = NSLayoutPriority.Required;
                button.ContentHuggingLevel = NSLayoutPriority.Required;
            }

            // Pages are added in this order, so Parts sits at index 0 and Playlists at 1, matching
            // SelectAt in InternalSelectTab and the slot index in ShowTabView.
            var tabViewsNames = new[] {
                new Tuple<NavigatorTabType, string>(NavigatorTabType.Parts, "PartsNavigatorTab"),
                new Tuple<NavigatorTabType, string>(NavigatorTabType.Playlists, "PlaylistsNavigatorTab")
            };

            foreach (var nameTuple in tabViewsNames)
            {
                var view = new NSView();
                // Each page gets its own empty NSView, which later hosts that tab controller's
                // view.
                var item = new NSTabViewItem(view) { View = view };

                view.Identifier = nameTuple.Item2;

                TabView.AddTabViewItem(item);
            }

            var parent = TypedViewModel;
            if (parent != null)
            {
                // Setting IsTabViewsResetRequired first makes ShowTabView rebuild the selected
                // tab's controller even when one already exists.
                parent.Selected += _ =>
                {
                    TypedViewModel.IsTabViewsResetRequired = true;
                    _currentTab = parent.SelectedTab;
                    InternalSelectTab();
                    ShowTabView();
                };

                // Only the selection is synced here; building the page waits for ViewWillAppear.
                _currentTab = parent.SelectedTab;
                InternalSelectTab();
            }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // The view model makes its tabs' view models as it appears; the chosen tab's view shows
            // them.
            ShowTabView();
        }

        /// <summary>
        /// Slot 0 holds the parts controller and slot 1 the playlists controller; each stays null
        /// until its tab is first shown.
        /// </summary>
        private readonly BaseViewController[] _tabViews = new BaseViewController[2];

        public override void ViewWillDisappear()
        {
            // The tabs' view models stop following the navigation service with the popup.
            foreach (var tabView in _tabViews)
                tabView?.ViewWillDisappear();
            base.ViewWillDisappear();
        }

        /// <summary>
        /// The chosen tab's own view (the parts tab or the playlists tab, showing the view model's
        /// tab) fills its page of the tab view; it is made again when the view model asks for it.
        /// </summary>
        private void ShowTabView()
        {
            var parent = TypedViewModel;
            // Nothing is built while Parts is null or no tab is chosen; Parts is checked even when
            // Playlists is the current tab.
            if (parent?.Parts == null || _currentTab == NavigatorTabType.None)
                return;
            // With None ruled out above, Playlists maps to 1 and Parts to 0.
            var index = _currentTab == NavigatorTabType.Playlists ? 1 : 0;
            // An existing controller is reused unless a reset is pending; after a Selected event
            // the flag is true, the old controller is torn down, a new one is built and the flag
            // returns to false.
            if (_tabViews[index] != null && !parent.IsTabViewsResetRequired)
                return;

            if (_tabViews[index] != null)
            {
                // The old controller gets WillDisappear, view removal and DidDisappear in that
                // order, called by hand.
                _tabViews[index].ViewWillDisappear();
                _tabViews[index].View.RemoveFromSuperview();
                _tabViews[index].ViewDidDisappear();
            }
            // The new controller takes the matching tab view model straight from the parent.
            BaseViewController tabView = index == 0
                ? new ScoreViewerNavigatorPartsTab { ViewModel = parent.Parts }
                : new ScoreViewerNavigatorPlaylistsTab { ViewModel = parent.Playlists };
            _tabViews[index] = tabView;
            // The same index picks the array slot and the tab view item whose view hosts the
            // controller.
            UIKitLikeExtensions.NSViewExtensions.AddSubviewFillXY(TabView.Items[index].View, tabView.View);
            tabView.ViewWillAppear();
            tabView.ViewDidAppear();
            parent.IsTabViewsResetRequired = false;
        }

        /// <summary>
        /// A click records the tab and sets the view model's Option; it calls neither
        /// InternalSelectTab nor ShowTabView, leaving the page switch to the Selected handler when
        /// the view model raises it.
        /// </summary>
        private void OnTabButtonClick(SearchTabbedButton sender)
        {
            NavigatorTabType type;
            if (sender == _partsTabButton)
            {
                type = NavigatorTabType.Parts;
            }
            else if (sender == _playlistsTabButton)
            {
                type = NavigatorTabType.Playlists;
            }
            else
            {
                // Only the two known buttons are accepted; any other sender throws.
                throw new InvalidOperationException(nameof(sender));
            }

            _currentTab = type;

            TypedViewModel.Option = type;
        }

        /// <summary>
        /// Both buttons are cleared first so at most one stays selected; None leaves both cleared
        /// and the page unchanged, and an unknown value throws.
        /// </summary>
        private void InternalSelectTab()
        {
            _partsTabButton.IsSelected = false;
            _playlistsTabButton.IsSelected = false;

            switch (_currentTab)
            {
                case NavigatorTabType.None:
                    {
                        break;
                    }
                case NavigatorTabType.Parts:
                    {
                        TabView.SelectAt(0);
                        _partsTabButton.IsSelected = true;
                        break;
                    }
                case NavigatorTabType.Playlists:
                    {
                        TabView.SelectAt(1);
                        _playlistsTabButton.IsSelected = true;
                        break;
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException(nameof(CurrentTab));
                    }
            }
        }
    }

    [Register(nameof(ScoreViewerNavigatorPartsTab))]
    public class ScoreViewerNavigatorPartsTab : BaseViewController
    {
        public ScoreViewerNavigatorPartsTab() : base(nameof(ScoreViewerNavigatorPartsTab))
        {
        }

        /// <summary>
        /// The row is selected only when the table's delegate and data source are the MvvmCross
        /// types and the row view already exists; GetRowView with false returns null for rows not
        /// loaded, so such indexes are ignored.
        /// </summary>
        public int CurrentSelectedPartIndex
        {
            set
            {
                var synthesizedDelegate = parts.WeakDelegate;
                if (!(synthesizedDelegate is MvxTableViewDelegate mvxTableviewDelegate))
                {
                    return;
                }

                var synthesizedSource = parts.WeakDataSource;
                if (!(synthesizedSource is MvxTableViewSource mvxTableviewSource))
                {
                    return;
                }

                var rowView = parts.GetRowView(value, false);
                if (rowView == null)
                {
                    return;
                }

                // Passing false replaces the current selection instead of extending it, and the
                // delegate's SelectionChanged is then invoked by hand with a null notification.
                parts.SelectRow(value, false);
                mvxTableviewDelegate.SelectionChanged(parts, null);
                parts.EnsureIndexIsVisibleOnScroll(value, rowView, skeletonView);
            }
        }

        protected Wellevia.ClientApp.Core.ViewModels.PartsNavigatorTabViewModel TypedViewModel => ViewModel as Wellevia.ClientApp.Core.ViewModels.PartsNavigatorTabViewModel;

        /// <summary>
        /// With this false, ConfigToolbar always hides the Help button while this tab configures
        /// the toolbar.
        /// </summary>
        protected override bool IsToolbarHelpPossiblyVisible => false;

        /// <summary>
        /// The tab shows in the navigator over the viewer: it sets only whether Help shows, and the
        /// window's title and Help's command stay the viewer's.
        /// </summary>
        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            mainWindow.BtnHelp.Hidden = !IsToolbarHelpPossiblyVisible;
        }

        [Outlet]
        private ViewWithCommand autoPlay { get; set; }
        [Outlet]
        private NSView autoPlayContainerTopLine { get; set; }
        [Outlet]
        private NSBox autoPlayEnabledBox { get; set; }
        [Outlet]
        private NSTextField autoplayLabel { get; set; }
        [Outlet]
        private NSTableView parts { get; set; }
        [Outlet]
        private NSView skeletonView { get; set; }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Border and background are reapplied on the view's layer each time the tab appears.
            View.Layer.BorderColor = ColorConverter.TryParseStringEnum("LightLightGray", NSColor.LightGray).CGColor;
            View.Layer.BorderWidth = 0.4f;
            View.Layer.BackgroundColor = ColorConverter.TryParseStringEnum("Paper", Mac.Helpers.Colors.Paper).CGColor;
        }

        protected override void InitializeBindings()
        {
            // Both the box and the autoplay area are hidden while Tracking is empty; skeletonView
            // follows the same value through the converter.
            this.OneWayBind(() => this.autoPlayEnabledBox.Hidden, () => this.TypedViewModel.Tracking.IsEmpty);
            this.OneWayBind(() => this.autoPlay.Hidden, () => this.TypedViewModel.Tracking.IsEmpty);
            this.OneWayBind(() => this.skeletonView.Hidden, () => this.TypedViewModel.Tracking.IsEmpty, new BoolToBoolValueConverter { TrueOrFalseValue = false });
            // The edition's parts, one row each; a row chosen opens its part.
            var partsSource = new Wellevia.ClientApp.Mac.TableSource.PlaylistNavigatorPartsTableSource(parts)
            {
                SelectionChangedCommand = new MvvmCross.Commands.MvxCommand<Wellevia.ClientApp.Core.ViewModels.Navigator.IPartModel>(part => part?.SelectCommand.Execute(null))
            };
            parts.Source = partsSource;
            var set = this.CreateBindingSet<ScoreViewerNavigatorPartsTab, Wellevia.ClientApp.Core.ViewModels.PartsNavigatorTabViewModel>();
            // ItemsSource follows the view model's Parts collection once Apply runs.
            set.Bind(partsSource).For(s => s.ItemsSource).To(vm => vm.Parts);
            set.Apply();
        }

        protected override void SetElementsAppearance()
        {
            View.Layer.BackgroundColor = "ScorePlayerBackground".ToNSColor().CGColor;
        }

        protected override void InitializeCustomViews()
        {
            // The autoplay label starts as the centered text "OFF".
            this.autoplayLabel.AttributedStringValue = new NSMutableAttributedString("OFF", new NSStringAttributes
            {
                ParagraphStyle = new NSMutableParagraphStyle
                {
                    Alignment = NSTextAlignment.Center
                }
            });
        }

        private void CreateAutoPlayTrackingArea()
        {
            // The tracking area covers autoPlay's bounds, reports entering and leaving in both
            // active modes, and has this controller as owner.
            new NSTrackingArea(
              autoPlay.Bounds, NSTrackingAreaOptions.MouseEnteredAndExited
              | NSTrackingAreaOptions.ActiveAlways
              | NSTrackingAreaOptions.ActiveInKeyWindow,
              this,
              null
            );
        }
    }
}
