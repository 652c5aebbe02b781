/*
 * Builds the home screen: a carousel header, a ribbon of links, a table of content strips and an
 * offline panel, all inside a scrolling content view. The base ViewDidLoad calls
 * InitializeCustomViews, which creates and pins the carousel and offline views, and then
 * InitializeBindings. That second step wires the carousel callback, the strips table source and
 * the bindings that swap the strips for the offline panel on IHaveInternet. Whenever the carousel
 * creates a cell view, Handle_CellViewCreated gives the continue-listening item its view model and
 * resizes the content. The toolbar's Help button is shown, and given HelpCommand, only while
 * online.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Carousel;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.Carousel;
using Wellevia.ClientApp.Mac.Views.Carousel.CarouselItemsViews.Library;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Registered under the same name that the constructor passes to the base as the nib name.
    /// </summary>
    [Register("MainView")]
    public class MainView : BaseViewController
    {
        /// <summary>
        /// Strip table heights in points; the regular height is applied when the strips are bound.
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
            // Exceptions from base.ViewDidLoad, which builds custom views and bindings, are logged
            // with Serilog instead of propagating, so setup stops at the failing step.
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
        }

        /// <summary>
        /// Lets the base toolbar setup start with Help visible; ConfigToolbar below then sets its
        /// visibility from the connection state.
        /// </summary>
        protected override bool IsToolbarHelpPossiblyVisible => true;

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();

            // The carousel must exist before InitializeBindings attaches to it; it shows the
            // discover view model's carousel pages in the header.
            _carouselView = new CarouselView();
            headerContainer.AddSubview(_carouselView);
            headerContainer.ConstraintEdgesTo(_carouselView);
            _carouselView.SetupView();

            _offlineView = new OfflineView();

            // The ribbon above the strips shows the user's links (sign in, start a trial).
            RibbonView = ribbon;

            // Autoresizing translation is turned off so the four anchor constraints below alone
            // size the offline view to its container.
            _offlineView.TranslatesAutoresizingMaskIntoConstraints = false;
            viewOfflineContainer.AddSubview(_offlineView);

            NSLayoutConstraint.ActivateConstraints(new[]
            {
        _offlineView.TopAnchor.ConstraintEqualTo(viewOfflineContainer.TopAnchor),
        _offlineView.BottomAnchor.ConstraintEqualTo(viewOfflineContainer.BottomAnchor),
        _offlineView.LeadingAnchor.ConstraintEqualTo(viewOfflineContainer.LeadingAnchor),
        _offlineView.TrailingAnchor.ConstraintEqualTo(viewOfflineContainer.TrailingAnchor)
      });

            // content becomes the scroll view's document. The top scroller inset of 226 points
            // starts the vertical scroller below the header, and content starts at 716 by 626
            // points.
            ScrollView.DocumentView = content;
            ScrollView.ScrollerInsets = new NSEdgeInsets(226, 0, 0, 0);
            content.SetFrameSize(new CoreGraphics.CGSize(716, 626));
        }

        /// <summary>
        /// Runs each time the carousel reports a created cell view. The nint argument is not read;
        /// instead every ProfileItemViews entry is scanned, not just the new one.
        /// </summary>
        private void Handle_CellViewCreated(object sender, nint e)
        {
            if (ViewModel != null)
            {
                if (ViewModel is MainViewModel vm)
                {
                    foreach (var i in _carouselView.ProfileItemViews)
                    {
                        // Only the item view with this identifier is given a view model; every
                        // other item view is left as it is.
                        if (i.Identifier == "carouselContinueListeningTrack")
                        {
                            // The first carousel view model goes to the matched item view.
                            if (vm.CarouselPages[0] is SnipReadCarouselViewModel Sr)
                            {
                                (i as ContinueListeningTrackItemView).ViewModel = Sr;
                                // When the first page is a SnipRead page, the scroll content
                                // height is set to 365 points and the strips table to the regular
                                // height.
                                var size = (content.Superview as ControlScrollView).ContentSize;
                                size.Height = 365;
                                (content.Superview as ControlScrollView).ContentSize = size;
                                heightTblStrips.Constant = ExpectedHeightRegularStrip;

                                // Also turns on the view model's description text for this case.
                                vm.IsShowDescriptionText = true;
                            }
                            else
                            {
                                (i as ContinueListeningTrackItemView).ViewModel = null;
                            }
                        }
                    }
                }

                // The offline view receives the offline state only when the screen is offline.
                if (!(ViewModel as MainViewModel).IHaveInternet)
                {
                    // The binding in InitializeBindings sets the same DataContext; this repeats it
                    // whenever a cell is created while offline.
                    _offlineView.DataContext = (ViewModel as MainViewModel).OfflineStateViewModel;
                }
            }
        }

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            // The handler is set before Apply, so it is in place when the DataContext binding
            // first reaches the carousel.
            _carouselView.CellViewCreated = Handle_CellViewCreated;

            // These two commands are handed to the carousel below, letting it scroll itself by
            // index or by item identifier.
            var scrollToIndexSnipRead = new MvxCommand<int>(i => this._carouselView.ScrollToIndex(i));

            var scrollToSpecificIndex = new MvxCommand<string>(i => this._carouselView.ScrollToItemWithIdentifier(i));

            // This is a direct cast, so a ViewModel of another type throws InvalidCastException
            // here.
            var vm = (MainViewModel)ViewModel;

            // One strip row for each content strip of the discover profile.
            tblStrips.Source = new StripsTableSource(tblStrips, vm.ContentStrips);
            // The table starts at the regular strip height, 385 points.
            heightTblStrips.Constant = ExpectedHeightRegularStrip;

            var set = this.CreateBindingSet<MainView, MainViewModel>();

            // The carousel's DataContext is the whole MainViewModel, not just its pages.
            set.Bind(_carouselView).For(v => v.DataContext).To(vm => vm);

            _carouselView.ScrollToSnipReadCommand = scrollToIndexSnipRead;

            _carouselView.ScrollToHighlightedCommand = scrollToSpecificIndex;

            // Online the strips show, offline the offline view.
            set.Bind(stripsContainer).For(MvxMacPropertyBinding.NSView_Visible).To(x => x.IHaveInternet);
            set.Bind(viewOfflineContainer).For(MvxMacPropertyBinding.NSView_Hidden).To(x => x.IHaveInternet);
            // The offline view's DataContext follows OfflineStateViewModel whether or not the
            // screen is offline.
            set.Bind(_offlineView).For(v => v.DataContext).To(x => x.OfflineStateViewModel);
            // The personalize control runs OpenInstrumentSelectionPopup when activated.
            set.Bind(PersonalizeButton).For(nameof(ViewWithCommand.Command)).To(x => x.OpenInstrumentSelectionPopup);
            // Each new ribbon source goes through the RibbonSource setter, which puts it into the
            // ribbon label and marks the view for layout.
            set.Bind(this).For(nameof(RibbonSource)).To(x => x.RibbonModel.Source);

            set.Apply();
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            base.ConfigToolbar(mainWindow);

            // These run after the base setup, so here Help's visibility and command come from the
            // view model: shown only while online.
            mainWindow.BtnHelp.Hidden = !(ViewModel as MainViewModel).IHaveInternet;
            mainWindow.BtnHelp.Command = (ViewModel as MainViewModel).HelpCommand;
        }

        #region UI Outlets

        /// <summary>
        /// The outlets are connected from the MainView nib.
        /// </summary>
        [Outlet]
        AppKit.NSView content { get; set; }

        [Outlet]
        AppKit.NSView headerContainer { get; set; }

        [Outlet]
        RibbonView ribbon { get; set; }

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
        TableSources.WelleviaTableView tblStrips { get; set; }

        [Outlet]
        AppKit.NSView viewOfflineContainer { get; set; }

        #endregion

        /// <summary>
        /// Clears the listed outlet properties so the controller no longer holds those nib views.
        /// </summary>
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
