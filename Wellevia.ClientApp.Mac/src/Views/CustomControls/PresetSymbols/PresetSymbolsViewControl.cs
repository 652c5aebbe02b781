/*
 * Panel for picking preset symbols, with tabs for Common, All, Favorites and Uploads, each backed
 * by a cached view controller, a horizontal colour strip with paging arrows, a favourites button
 * and a bottom area that can be hidden. AwakeFromNib adds one tab view item per tab enum value,
 * wraps the colour collection in a paging scroll view and pins the tab view's top. The first move
 * into a window then runs Initialize, which builds the controls from the DataContext view model,
 * applies MvvmCross bindings that push view-model state into write-only properties, and sets the
 * colour data source. Tab clicks and the SelectedTab binding both end in SelectTab; paging of the
 * colour strip ends in ScrollView_Scrolled.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Core.Enums;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Mac.Services.Theme;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using SkiaSharp;
using Xamarin.Forms;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    [Register(nameof(PresetSymbolsViewControl))]
    public partial class PresetSymbolsViewControl : MvxView
    {
        /// <summary>
        /// Used by the Objective-C runtime when it wraps an existing native instance.
        /// </summary>
        public PresetSymbolsViewControl(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Called when the view is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public PresetSymbolsViewControl(NSCoder coder) : base(coder)
        {
        }

        #region Member Variables
        /// <summary>
        /// One PresetTabItem per tab, created by ApplyTabSetup in SetupControls; SelectTab
        /// dereferences all four, so it must not run before SetupControls.
        /// </summary>
        private PresetTabItem _commonTabBtn, _allTabBtn, _favoritesTabBtn, _uploadsTabBtn;
        /// <summary>
        /// The tab currently shown; it starts at Common, matching ApplyTabSetup enabling only the
        /// Common tab, so a first request for Common changes nothing.
        /// </summary>
        private PresetSymbolTab _lastSelected = PresetSymbolTab.Common;
        /// <summary>
        /// Objective-C selector used by the Action attribute on ValueChanged.
        /// </summary>
        private const string _selectorAction = "ValueChanged:";

        /// <summary>
        /// Set from DataContext in Initialize; null until then, and null if the DataContext is of
        /// another type.
        /// </summary>
        PresetSymbolsViewModel _presetSymbolViewModel;
        /// <summary>
        /// Written by the binding to SelectedColorRowToScroll.
        /// </summary>
        private int _lastSelectedPresetSymbolRow;
        private bool _isFavoriteSelectedPresetSymbol;
        /// <summary>
        /// Read when the favourites command runs and when its can-execute is queried, so both see
        /// the latest bound selection.
        /// </summary>
        private IPresetSymbolCollectionItemViewModel _selectedPresetSymbol;
        private bool _isEditMode;
        private bool _isVisibleBottomView;
        private bool _isInternetAvailable;
        /// <summary>
        /// Arrow images last chosen by ScrollView_Scrolled; an empty scroll event puts them back on
        /// the image views.
        /// </summary>
        private NSImage _currentLeftImageState;
        private NSImage _currentRightImageState;
        /// <summary>
        /// Guards ViewWillMoveToWindow so Initialize runs only once.
        /// </summary>
        private bool _isInitialized;
        #endregion

        #region Outlets
        [Outlet]
        NSView AllTabPlaceholder { get; set; }

        [Outlet]
        NSCollectionView ColorPickerCollectionView { get; set; }

        [Outlet]
        NSTextField ColorSizeLbl { get; set; }

        [Outlet]
        NSView CommonTabPlaceholder { get; set; }

        [Outlet]
        ViewWithCommand FavoritesClickableView { get; set; }

        [Outlet]
        NSImageView FavoritesImg { get; set; }

        [Outlet]
        NSView FavoritesTabPlaceholder { get; set; }

        [Outlet]
        ViewWithCommand LeftArrowClickView { get; set; }

        [Outlet]
        NSImageView LeftArrowImg { get; set; }

        [Outlet]
        NSImageView NoInternetImg { get; set; }

        [Outlet]
        ViewWithCommand PenClickableView { get; set; }

        [Outlet]
        NSImageView PenImg { get; set; }

        [Outlet]
        NSTabView PresetSymbolTabView { get; set; }

        [Outlet]
        ViewWithCommand RightArrowClickableView { get; set; }

        [Outlet]
        NSImageView RightArrowImg { get; set; }

        [Outlet]
        PresetSymbolSlider SizeSlider { get; set; }

        [Outlet]
        SuppressView SuppressBottomView { get; set; }

        [Outlet]
        NSView UploadsTabPlaceholder { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// Write-only target of the SelectedTab binding; each value goes straight to SelectTab,
        /// which ignores repeats.
        /// </summary>
        public PresetSymbolTab SelectedPresetSymbolTab
        {
            set
            {
                    SelectTab(value);
            }
        }

        public int LastSelectedPresetSymbolRow
        {
            set
            {
                _lastSelectedPresetSymbolRow = value;
            }
        }

        /// <summary>
        /// Read only by SetupControls, so it affects the pen image only if set before Initialize
        /// runs.
        /// </summary>
        public bool IsEditMode
        {
            set
            {
                _isEditMode = value;
            }
        }

        public bool IsFavoriteSelectedPresetSymbol
        {
            set
            {
                _isFavoriteSelectedPresetSymbol = value;
            }
        }

        /// <summary>
        /// The symbol selected in the panel, which the favourites button acts on.
        /// </summary>
        public IPresetSymbolCollectionItemViewModel SelectedPresetSymbol
        {
            set
            {
                _selectedPresetSymbol = value;
            }
        }

        /// <summary>
        /// The favourites button makes the selected symbol a favourite, or no longer one.
        /// </summary>
        public System.Windows.Input.ICommand AddRemoveFavoritePresetSymbolCommand
        {
            set
            {
                // A new wrapper is built on each binding update; it hands the bound command the
                // selection current at click time, reports it cannot run while no symbol is
                // selected, and does nothing if the bound command is null.
                FavoritesClickableView.Command = new MvxCommand(() => value?.Execute(_selectedPresetSymbol), () => _selectedPresetSymbol != null);
            }
        }

        public bool IsVisibleBottomView
        {
            set
            {
               SetupBottomView(value);
            }
        }

        public bool IsInternetAvailable
        {
            set
            {
                HandleInternetConnection(value);
            }
        }
        #endregion

        #region Private Methods
        private void HandleInternetConnection(bool isInternetAvailable)
        {
            // The no-internet image is shown only while the connection is reported as unavailable.
            _isInternetAvailable = isInternetAvailable;
            NoInternetImg.Hidden = isInternetAvailable;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Order matters: the view model must be read before SetupControls, which takes tab titles
        /// and child view models from it, and the tab items must exist before SetupBindings
        /// applies, since the SelectedTab binding can call SelectTab as soon as it is applied.
        /// </summary>
        public void Initialize()
        {
            _presetSymbolViewModel = DataContext as PresetSymbolsViewModel;
            SetupControls();
            SetupBindings();
            // The colour strip lists the view model's colours.
            ColorPickerCollectionView.DataSource = new TableSource.ColorPickerCollectionViewDataSource(ColorPickerCollectionView) { ItemsSource = _presetSymbolViewModel.PresetSymbolColorList };
            // The cells' actions reach the view model: a symbol clicked is selected, a colour clicked is the symbol's colour.
            Controllers.PresetSymbolNavigationController.displayController.ActionExecuted -= DisplayController_ActionExecuted;
            Controllers.PresetSymbolNavigationController.displayController.ActionExecuted += DisplayController_ActionExecuted;
        }

        /// <summary>
        /// Add messages carrying a preset symbol run its SelectItemCommand with the symbol itself;
        /// SelectColor messages carrying a colour item run its SelectColorCommand with that item.
        /// Any other action type, or an item of another type, is ignored, and null commands are
        /// skipped.
        /// </summary>
        private void DisplayController_ActionExecuted(object sender, SimpleMessenger.SymbolsActionMessage message)
        {
            if (message.ActionType == SimpleMessenger.SymbolsActionType.Add && message.Item is IPresetSymbolCollectionItemViewModel item)
                item.SelectItemCommand?.Execute(item);
            else if (message.ActionType == SimpleMessenger.SymbolsActionType.SelectColor && message.Item is ColorPickerItemViewModel colorItem)
                colorItem.SelectColorCommand?.Execute(colorItem);
        }

        #endregion

        /// <summary>
        /// Two bindings read SelectedTab: one drives the tab view through the converter, the other
        /// reaches SelectTab so the tab items' highlight follows. The rest feed write-only
        /// properties that store values or update views; SelectedPresetSymbol and the favourite
        /// command are bound by name.
        /// </summary>
        private void SetupBindings()
        {
            var set = this.CreateBindingSet<PresetSymbolsViewControl, PresetSymbolsViewModel>();
            
            set.Bind(PresetSymbolTabView)
               .To(vm => vm.SelectedTab)
               .WithConversion<PresetSymbolTabConverter>();
            
            set.Bind(this)
               .For(nameof(SelectedPresetSymbolTab))
               .To(vm => vm.SelectedTab)
               .WithConversion<PresetSymbolTabConverter>();
                
            set.Bind(this)
                .For(nameof(LastSelectedPresetSymbolRow))
                .To(vm => vm.SelectedColorRowToScroll);

            set.Bind(this)
                .For(nameof(IsFavoriteSelectedPresetSymbol))
                .To(vm => vm.IsSelectedPresetSymbolFavorite);
            
            set.Bind(this)
                .For(nameof(SelectedPresetSymbol))
                .To(nameof(PresetSymbolsViewModel.SelectedPresetSymbol));

            set.Bind(this)
                .For(nameof(AddRemoveFavoritePresetSymbolCommand))
                .To(nameof(PresetSymbolsViewModel.AddRemoveFavoritePresetSymbolCommand));

            set.Bind(this)
                .For(nameof(IsVisibleBottomView))
                .To(vm => vm.IsBottomViewVisible);

            set.Bind(this)
                .For(nameof(IsInternetAvailable))
                .To(vm => vm.IsInternetAvailable);
            
            // From here on, view-model values flow into the properties above.
            set.Apply();
        }

        /// <summary>
        /// Hides or shows the bottom area and sets the tab view's top constraint to 0 when hidden
        /// and 55 when shown, keeping the last state in _isVisibleBottomView.
        /// </summary>
        private void SetupBottomView(bool isVisible)
        {
            SuppressBottomView.Hidden = !isVisible;

            // Takes the first top constraint of the tab view held by its superview; FirstOrDefault
            // returns null when there is none, and the assignments below would then throw.
            var tabViewTopConstraint = PresetSymbolTabView.Superview.Constraints.FirstOrDefault(c => c.FirstItem == PresetSymbolTabView && c.FirstAttribute == NSLayoutAttribute.Top);

            if (!isVisible)
            {
                tabViewTopConstraint.Constant = 0;
            }
            else
            {
                tabViewTopConstraint.Constant = 55;
            }

            _isVisibleBottomView = isVisible;

        }
        /// <summary>
        /// Has the colour strip's paging scroll view show the page holding the given row, which
        /// also raises Scrolled and so updates the arrows. For example, a strip 300 wide over 800
        /// of content has 3 pages, and with items 50 wide, row 7 starts at 350, which is page 1.
        /// </summary>
        private void ScrollToLastVisible(int rowToScroll)
        {
            var collectionSourceScrollView = ColorPickerCollectionView.EnclosingScrollView as PresetSymbolColorHorizontalScroll;       
            collectionSourceScrollView.SetCurrentPage(rowToScroll);           
        }

        /// <summary>
        /// Needs _presetSymbolViewModel set, since every tab takes its title and child view model
        /// from it; the arrows start on the first-page images.
        /// </summary>
        private void SetupControls()
        {       
            FavoritesImg.Image = NSImage.ImageNamed("OUpArrow");

            // Left arrow
            _currentLeftImageState = NSImage.ImageNamed("L1");
            LeftArrowImg.Image = _currentLeftImageState;    
            // Right Arrow        
            _currentRightImageState = NSImage.ImageNamed("L1Right");
            RightArrowImg.Image = _currentRightImageState;

            // Edit mode is read as it stands when setup runs; the two SetSecondImage calls pass
            // opposite flags, so exactly one of the pen and tick icons gets true.
            if (_isEditMode)
            {
                PenImg.Image = NSImage.ImageNamed("DoneSign");
                PenClickableView.ImageViewToChange = PenImg;
            }
            PenImg.SetSecondImage(NSImage.ImageNamed(ImageNames.PenIcon), !_isEditMode);
            PenImg.SetSecondImage(NSImage.ImageNamed(ImageNames.TickIcon), _isEditMode);

            //Setup Tabs Colors
            ApplyTabSetup(ref _commonTabBtn,
                          CommonTabPlaceholder,
                          PresetSymbolTab.Common,
                          _presetSymbolViewModel.CommonTabTitle,
                          _presetSymbolViewModel.CommonViewModel,
                          GetControllerForType<PresetSymbolTabs.PresetSymbolCommonTabViewController>());

            // Each tab's controller comes from GetControllerForType, so repeated setup reuses the
            // same controller instance per tab.
            ApplyTabSetup(ref _allTabBtn,
                          AllTabPlaceholder,
                          PresetSymbolTab.All,
                          _presetSymbolViewModel.AllTabTitle,
                       
                 
                         _presetSymbolViewModel.AllViewModel,
                       GetControllerForType<PresetSymbolTabs.PresetSymbolAllTabViewController>());

            ApplyTabSetup(ref _favoritesTabBtn,
                          FavoritesTabPlaceholder,
                          PresetSymbolTab.Favorites,
                          _presetSymbolViewModel.FavoritesTabTitle,
                          _presetSymbolViewModel.FavoritesViewModel,
                          GetControllerForType<PresetSymbolTabs.PresetSymbolFavoritesTabViewController>());

            ApplyTabSetup(ref _uploadsTabBtn,
                          UploadsTabPlaceholder,
                          PresetSymbolTab.Uploads,
                          _presetSymbolViewModel.UploadsTabTitle,
                          _presetSymbolViewModel.UploadsViewModel,
                          GetControllerForType<PresetSymbolTabs.PresetSymbolUploadTabViewController>());

            ColorSizeLbl.Font = ApplicationFontHelper.SemiBoldFontWithSize(14);
            ColorSizeLbl.TextColor = ApplicationThemeHelper.ApplicationThemeDarkPurpleColor;

            // Subscribed once, when Initialize runs on the first move into a window.
            var scrollView = ColorPickerCollectionView.EnclosingScrollView as PresetSymbolColorHorizontalScroll;
            // Relies on the colour collection sitting inside a PresetSymbolColorHorizontalScroll,
            // as AwakeFromNib arranges; with any other scroll view the cast yields null and this
            // line throws.
            scrollView.Scrolled += ScrollView_Scrolled;
        }

        /// <summary>
        /// A non-empty event carries the left arrow's position and then the right one's, as
        /// SetCurrentPage sends, so both indexes are read. An arrow at its end (opacity 0) gets an
        /// image named after the page: on page 0 the left arrow shows "L1", and on a last page of 2
        /// the right arrow shows "L2Right". Each new image is stored so an empty event can restore
        /// it.
        /// </summary>
        private void ScrollView_Scrolled(object sender, ScrollPosition[] e)
        {
            if (e.Any())
            {
               
                if (e[0].Opacity == 0)
                {
                    var currentPage = e[0].CurentPage + 1;
                    LeftArrowImg.Image  = NSImage.ImageNamed("L"+currentPage+"");
                   _currentLeftImageState = LeftArrowImg.Image;
                    
                }
                if (e[1].Opacity == 0)
                {
                    var currentPage = e[1].CurentPage;
                    RightArrowImg.Image = NSImage.ImageNamed("L" + currentPage + "Right");
                    _currentRightImageState = RightArrowImg.Image;
                }
                return;
            }
            // An empty event puts back the stored images wherever something else has replaced
            // them.
            if(!_currentLeftImageState.Equals(LeftArrowImg.Image))
            {
                LeftArrowImg.Image = _currentLeftImageState;
            }
            if (!_currentRightImageState.Equals(RightArrowImg.Image))
            {
                RightArrowImg.Image = _currentRightImageState;
            }
        }
            

        /// <summary>
        /// Filled by GetControllerForType; each tab controller type maps to one instance for the
        /// life of this view.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Type, MvxViewController> _tabControllers =
            new System.Collections.Generic.Dictionary<Type, MvxViewController>();

        /// <summary>
        /// The view controller of a tab, made once per type and reused afterwards.
        /// </summary>
        private MvxViewController GetControllerForType<T>() where T : MvxViewController, new()
        {
            if (!_tabControllers.TryGetValue(typeof(T), out var controller))
            {
                controller = new T();
                _tabControllers[typeof(T)] = controller;
            }
            return controller;
        }

        /// <summary>
        /// Builds one tab: a new PresetTabItem stored through the ref field, with the controller's
        /// view laid over the same placeholder. Both views are added to the placeholder before any
        /// anchor constraint, because each constraint reads Superview and activating it needs both
        /// views in one hierarchy. Both are then pinned by centre, width and height to fill the
        /// placeholder; the controller's view is added second, so it sits above the tab item.
        /// </summary>
        private void ApplyTabSetup(ref PresetTabItem presetSymbolTab, 
            NSView placeholder,
            PresetSymbolTab presetSymbolType,
            String tabTitle,
            BasePresetSymbolViewModel viewModel,
            MvxViewController viewController)
        {
            // NoTransparency is set before BackgroundColor, so the first background pass runs with
            // no colour and the second applies the theme background.
            presetSymbolTab = new PresetTabItem {TranslatesAutoresizingMaskIntoConstraints = false,
                                                NoTransparency = true,
                                                BackgroundColor = ApplicationThemeHelper.ApplicationBackgroundColor};
            
            presetSymbolTab.Controller = viewController;
            presetSymbolTab.StringValue = tabTitle;
           
            // A click, reported by the tab item's MouseDown, stores the tab in UIPreferences and
            // then selects it; the text passed along reads, for the All tab, "Changing to All - "
            // followed by its title.
            presetSymbolTab.Handler = (sender, e) =>
            {
                PushOperationToQueueHelper.ActionProtectorHandler(async () =>
                {
                    UIPreferences.LastSelectedPresetSymbolTab = presetSymbolType;
                    SelectTab(presetSymbolType);                 
                }, "Changing to " + presetSymbolType + " - " + tabTitle);
            };
            

            // Only the Common tab starts highlighted, matching the starting value of
            // _lastSelected.
            if (presetSymbolType == PresetSymbolTab.Common)
            {
                presetSymbolTab.Enabled = true;
            }

            viewController.ViewModel = viewModel;
			// The frame is set first; the constraints added below then take over the layout.
			viewController.View.Frame = placeholder.Frame;
			viewController.View.TranslatesAutoresizingMaskIntoConstraints = false;

			placeholder.AddSubview(presetSymbolTab);
            placeholder.AddSubview(viewController.View);
            
            presetSymbolTab.CenterXAnchor.ConstraintEqualToAnchor(presetSymbolTab.Superview.CenterXAnchor).Active = true;
            presetSymbolTab.CenterYAnchor.ConstraintEqualToAnchor(presetSymbolTab.Superview.CenterYAnchor).Active = true;
            presetSymbolTab.WidthAnchor.ConstraintEqualToAnchor(presetSymbolTab.Superview.WidthAnchor).Active = true; 
            presetSymbolTab.HeightAnchor.ConstraintEqualToAnchor(presetSymbolTab.Superview.HeightAnchor).Active = true;

            viewController.View.CenterXAnchor.ConstraintEqualToAnchor(viewController.View.Superview.CenterXAnchor).Active = true;
            viewController.View.CenterYAnchor.ConstraintEqualToAnchor(viewController.View.Superview.CenterYAnchor).Active = true;
            viewController.View.WidthAnchor.ConstraintEqualToAnchor(presetSymbolTab.Superview.WidthAnchor).Active = true;
            viewController.View.HeightAnchor.ConstraintEqualToAnchor(presetSymbolTab.Superview.HeightAnchor).Active = true;
        }

        /// <summary>
        /// Does nothing when the tab is already the current one. Otherwise it disables all four tab
        /// items, enables only the chosen one and selects the tab view item whose index is the
        /// enum's integer value, so the tab view's items must follow the enum's order from zero. A
        /// value outside the four named cases leaves every tab item disabled but still selects by
        /// index.
        /// </summary>
        private void SelectTab(PresetSymbolTab presetSymbolType)
        {
            if (presetSymbolType != _lastSelected)
            {
                _lastSelected = presetSymbolType;

                _commonTabBtn.Enabled = false;
                _allTabBtn.Enabled = false;
                _favoritesTabBtn.Enabled = false;
                _uploadsTabBtn.Enabled = false;

                switch (presetSymbolType)
                {
                    case PresetSymbolTab.Common:
                        _commonTabBtn.Enabled = true;
                        break;
                    case PresetSymbolTab.All:
                        _allTabBtn.Enabled = true;
                        break;
                    case PresetSymbolTab.Favorites:
                        _favoritesTabBtn.Enabled = true;
                        break;
                    case PresetSymbolTab.Uploads:
                        _uploadsTabBtn.Enabled = true;
                        break;
              
                    default:
                        break;
                }

                PresetSymbolTabView.SelectAt((nint)(int)presetSymbolType);
            }
        }
        #region Objective C Actions

        /// <summary>
        /// Receives the ValueChanged: action message from Objective-C; the body does nothing with
        /// it.
        /// </summary>
        [Action(_selectorAction)]
        private void ValueChanged(NSObject sender)
        {
        }
        #endregion
        #region Life Cycle
        /// <summary>
        /// The nib's arrangement: the colour strip pages in its scroll view, and the tab view, with a
        /// tab for each of the enum's tabs, hangs from a top constraint in this view.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            foreach (var tab in Enum.GetValues(typeof(PresetSymbolTab)))
                PresetSymbolTabView.Add(new NSTabViewItem { View = new NSView() });
            // The new scroll view takes the colour collection as its document view, which the
            // Scrolled subscription in SetupControls depends on.
            AddSubview(new PresetSymbolColorHorizontalScroll { DocumentView = ColorPickerCollectionView });
            PresetSymbolTabView.TopAnchor.ConstraintEqualToAnchor(TopAnchor).Active = true;
        }

        /// <summary>
        /// A null window means the view is being removed, so setup is skipped; only the first
        /// move into a window runs Initialize.
        /// </summary>
        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            if (newWindow == null || _isInitialized)
            {
                return;
            }

            // The flag is set before Initialize, so a setup that throws is not retried on later
            // moves.
            _isInitialized = true;
            Initialize();
        }
        #endregion

        /// <summary>
        /// Disposes and clears every designer outlet that is present; the methods above dereference
        /// these outlets and cannot run after this.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (AllTabPlaceholder != null)
            {
                AllTabPlaceholder.Dispose();
                AllTabPlaceholder = null;
            }
            if (ColorPickerCollectionView != null)
            {
                ColorPickerCollectionView.Dispose();
                ColorPickerCollectionView = null;
            }
            if (ColorSizeLbl != null)
            {
                ColorSizeLbl.Dispose();
                ColorSizeLbl = null;
            }
            if (CommonTabPlaceholder != null)
            {
                CommonTabPlaceholder.Dispose();
                CommonTabPlaceholder = null;
            }
            if (FavoritesClickableView != null)
            {
                FavoritesClickableView.Dispose();
                FavoritesClickableView = null;
            }
            if (FavoritesImg != null)
            {
                FavoritesImg.Dispose();
                FavoritesImg = null;
            }
            if (FavoritesTabPlaceholder != null)
            {
                FavoritesTabPlaceholder.Dispose();
                FavoritesTabPlaceholder = null;
            }
            if (LeftArrowClickView != null)
            {
                LeftArrowClickView.Dispose();
                LeftArrowClickView = null;
            }
            if (LeftArrowImg != null)
            {
                LeftArrowImg.Dispose();
                LeftArrowImg = null;
            }
            if (NoInternetImg != null)
            {
                NoInternetImg.Dispose();
                NoInternetImg = null;
            }
            if (PenClickableView != null)
            {
                PenClickableView.Dispose();
                PenClickableView = null;
            }
            if (PenImg != null)
            {
                PenImg.Dispose();
                PenImg = null;
            }
            if (PresetSymbolTabView != null)
            {
                PresetSymbolTabView.Dispose();
                PresetSymbolTabView = null;
            }
            if (RightArrowClickableView != null)
            {
                RightArrowClickableView.Dispose();
                RightArrowClickableView = null;
            }
            if (RightArrowImg != null)
            {
                RightArrowImg.Dispose();
                RightArrowImg = null;
            }
            if (SizeSlider != null)
            {
                SizeSlider.Dispose();
                SizeSlider = null;
            }
            if (SuppressBottomView != null)
            {
                SuppressBottomView.Dispose();
                SuppressBottomView = null;
            }
            if (UploadsTabPlaceholder != null)
            {
                UploadsTabPlaceholder.Dispose();
                UploadsTabPlaceholder = null;
            }
        }
    }
}
