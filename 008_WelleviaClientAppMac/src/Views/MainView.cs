using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Events;
using Wellevia.ClientApp.Core.Interfaces.Services;
using Wellevia.ClientApp.Core.Messenger;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Carousel;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.Carousel;
using Wellevia.ClientApp.Mac.Views.Carousel.CarouselItemsViews.Library;
using Wellevia.ClientApp.Mac.Views.Carousel.CarouselItemsViews.Library.TableViewSources;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register("MainView")]
    public class MainView : BaseViewController
    {
        /// <summary>
        /// Strip table heights in points; the regular height is applied once a continue-listening
        /// item is bound.
        /// </summary>
        private const int ExpectedHeightRegularStrip = 385;
        private const int ExpectedHeightLozenge = 136;

        private CarouselView _carouselView;
        private OfflineView _offlineView;

        public MainView() : base("MainView")
        {
        }

        public override void ViewDidLoad()
        {
            // A failure in the base load is logged and swallowed, so the screen still opens.
            try
            {
                base.ViewDidLoad();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "");
            }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Posted every time this screen appears, with the screen as sender.
            NSNotificationCenter.DefaultCenter.PostNotificationName(NotificationConstants.STATUSBAR_ENABLED_NOTIFICATION, this);
            (View.Window.WindowController as MainWindow).ToolbarController.ShowItemsAtIcons = false;
        }

        protected override bool IsToolbarHelpPossiblyVisible => true;

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();

            // Assumes the view model is a MainSnippetsViewModel here; the carousel must exist
            // before InitializeBindings attaches to it.
            _carouselView = new CarouselView(new CarouselSourceFactory(), (ViewModel as MainSnippetsViewModel).LibraryFlow, new DiscoverPlaylistTableViewSource(ViewModel as MainSnippetsViewModel));

            _offlineView = new OfflineView();

            // Pins the offline view to all four edges of its container, as AddSubviewFillXY does.
            _offlineView.TranslatesAutoresizingMaskIntoConstraints = false;
            viewOfflineContainer.AddSubview(_offlineView);

            NSLayoutConstraint.ActivateConstraints(new[]
            {
        _offlineView.TopAnchor.ConstraintEqualTo(viewOfflineContainer.TopAnchor),
        _offlineView.BottomAnchor.ConstraintEqualTo(viewOfflineContainer.BottomAnchor),
        _offlineView.LeadingAnchor.ConstraintEqualTo(viewOfflineContainer.LeadingAnchor),
        _offlineView.TrailingAnchor.ConstraintEqualTo(viewOfflineContainer.TrailingAnchor)
      });

            ScrollView.Content = content;
            // The vertical scroller begins 226 points below the top.
            ScrollView.ScrollerInsets = new NSEdgeInsets(226, 0, 0, 0);
            // The content view is sized to a fixed 716 by 626 points.
            content.SetFrameSize(new CoreGraphics.CGSize(716, 626));
        }

        /// <summary>
        /// Runs as carousel cells are created and wires the continue-listening item and offline
        /// flow.
        /// </summary>
        private void Handle_CellViewCreated(object sender, nint e)
        {
            if (ViewModel != null)
            {
                if (ViewModel is MainSnippetsViewModel vm)
                {
                    foreach (var i in _carouselView.ProfileItemViews)
                    {
                        if (i.Identifier == "carouselContinueListeningTrack")
                        {
                            // Only the first carousel view model and the first profile item view
                            // are used, whichever item matched.
                            if (vm.CarouselViewModels[0] is SnipReadCarouselViewModel Sr)
                            {
                                (_carouselView.ProfileItemViews[0] as ContinueListeningTrackItemView).ViewModel = Sr;
                                var size = (content.Superview as ControlScrollView).ContentSize;
                                // The scroll content height is set to 365 while the strips table
                                // gets 385.
                                size.Height = 365;
                                (content.Superview as ControlScrollView).ContentSize = size;
                                heightTblStrips.Constant = ExpectedHeightRegularStrip;

                                vm.IsShowDescriptionText = true;
                            }
                            else
                            {
                                (_carouselView.ProfileItemViews[0] as ContinueListeningTrackItemView).ViewModel = null;
                            }
                        }
                    }
                }

                // The offline view receives the library flow only when the screen is offline.
                if ((ViewModel as MainSnippetsViewModel).IsOfflineView)
                {
                    _offlineView.LibraryFlow = (ViewModel as MainSnippetsViewModel).LibraryFlow;
                }
            }
        }

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            // The handler is set before the bindings apply, so cells created by binding are
            // handled.
            _carouselView.CellViewCreated = Handle_CellViewCreated;

            var scrollToIndexSnipRead = new MvxCommand<int>(i => this._carouselView.ScrollToIndex(i));

            var scrollToSpecificIndex = new MvxCommand<string>(i => this._carouselView.ScrollToItemWithIdentifier(i));

            var set = this.CreateBindingSet<MainView, MainSnippetsViewModel>();

            set.Bind(_carouselView).For(view => view.Favourited).To(viewModel => viewModel.Favourited);

            set.Bind(_carouselView).For(v => v.Lozengered).To(carousel => carousel.Lozengered);

            set.Bind(_carouselView.DelegationForMoreButton).For(li => li.MoreButtonCommand).To(viewModel => viewModel.MoreButtonCommand);

            set.Bind(_carouselView).For(v => v.IsShowingStrips).To(vm => vm.IsShowingSnippetsProduction);

            set.Bind(_carouselView.DelegationForCarouselViewCollection).For(c => c.CarouselBinding).To(vm => vm.CarouselViewModels);

            set.Bind(_carouselView).For(v => v.ParentVM).To(vm => vm);

            set.Bind(_carouselView).For(v => v.SwitchStripCategoryCommand).To(vm => vm.SwitchStripCategoryCommand);

            _carouselView.ScrollToSnipReadCommand = scrollToIndexSnipRead;

            _carouselView.ScrollToHighlightedCommand = scrollToSpecificIndex;

            set.Bind(ScrollView).For(so => so.ScrollerCommand).To(gotoVm => gotoVm.ScrollerVisibilityChangedCommand);

            set.Bind(tblStrips).For(src => src.Source).To(v => v.SplitTableViewSource);

            // Bindings take effect only once Apply runs, after every Bind call.
            set.Apply();
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            var toolbar = mainWindow.ToolbarController;

            // Help is hidden while offline.
            toolbar.HelpPossiblyVisible = !(ViewModel as MainSnippetsViewModel).IsOfflineView;
            toolbar.HeaderText = "welleVia snippets";
            toolbar.HintText = "Swipe to search our library by composer, instrument or period. Add tracks to playlists. Then simply click play.";

            // No base call, so this screen sets no context menu flags or toolbar actions.
            toolbar.Visibility = true;
        }

        #region UI Outlets

        [Outlet]
        AppKit.NSView content { get; set; }

        [Outlet]
        AppKit.NSView headerContainer { get; set; }

        [Outlet]
        AppKit.NSLayoutConstraint heightTblStrips { get; set; }
        [Outlet]
        ViewWithCommand PersonalizeButton { get; set; }
        [Outlet]
        AppKit.NSTextField PersonalizeTextField { get; set; }

        [Outlet]
        DiscoverScrollView ScrollView { get; set; }

        [Outlet]
        AppKit.NSView stripsContainer { get; set; }

        [Outlet]
        AppKit.NSTableView tblStrips { get; set; }

        [Outlet]
        AppKit.NSView viewOfflineContainer { get; set; }

        #endregion

        private void ReleaseDesignerOutlets()
        {
            ScrollView = default;
            headerContainer = default;
            PersonalizeButton = default;
            PersonalizeTextField = default;
            tblStrips = default;
            stripsContainer = default;
            heightTblStrips = default;
            content = default;
            viewOfflineContainer = default;
        }
    }
}
