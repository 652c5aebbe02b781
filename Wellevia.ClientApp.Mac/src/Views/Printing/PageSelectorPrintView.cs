/*
 * Drives the macOS print page selector. The user picks layers from a table and pages from a
 * multi-selection collection, sees the picked pages in a horizontally scrolling strip, can click
 * one for a preview, and then prints or pays. InitializeCustomViews builds the pages collection's
 * source and delegate and the strip. SetElementsAppearance styles the controls, and
 * InitializeBindings wires commands, the two accordion headers and the view-model change handlers.
 * ViewWillAppear pushes the view model's current state into the write-only state properties. Page
 * selection flows from the collection delegate into each page view model's IsSelected, and is then
 * committed on the pages view model.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using AppKit;
using CoreAnimation;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Delegates;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Register makes the class known to the Objective-C runtime under this name, which the
    /// interface file uses to find it.
    /// </summary>
    [Register("PageSelectorPrintView")]
    public class PageSelectorPrintView : BaseViewController    
    {
        public PageSelectorPrintView() : base(nameof(PageSelectorPrintView))
        {
        }

        /// <summary>
        /// Both buttons are created in SetElementsAppearance around their containers.
        /// </summary>
        private RoundedButton _proceedBtn;
        private RoundedButton _navigateToInstrumentBtn;
        /// <summary>
        /// Shows or hides layersContainer and swaps its two header icons; OnCollectionClicked
        /// drives it.
        /// </summary>
        private AccordionView _layersAccordionView;
        /// <summary>
        /// Same as the layers accordion, but for pagesContainer and the pages header icons.
        /// </summary>
        private AccordionView _pagesAccordionView;
        /// <summary>
        /// The last value given to HasLayers. ShowLayers compares the view model against it, so the
        /// section is re-applied only when layers appear or vanish.
        /// </summary>
        private bool _haslayers;
        /// <summary>
        /// Data source of pagesCollectionView. OnPagesStateChanged indexes its Items by an index
        /// path's Item to reach the page view model behind a collection item.
        /// </summary>
        private PrintPagesCollectionSource _pagesSource;
        private SelectableCollectionViewDelegate _pagesDelegate;
        /// <summary>
        /// Backs the selected-pages strip; the click gesture matches its Paths and reads its Items
        /// to find the page to preview.
        /// </summary>
        private SelectedPagesSource _selectedPagesSource;
        /// <summary>
        /// The strip item shown most recently in the preview. The OnSaveRatio handler reads this
        /// field when it fires, so a saved ratio lands on whichever item was previewed last.
        /// </summary>
        private NSIndexPath _previewIndexPath;
        /// <summary>
        /// Set on the first preview so the OnSaveRatio handler is attached only once. Without it,
        /// each click would add another handler and every save would call SetRatio and ReloadItems
        /// repeatedly.
        /// </summary>
        private bool _isSaveRatioSubscribed;
        protected override bool IsToolbarVisible => false;
        /// <summary>
        /// A direct cast, so a view model of any other type throws InvalidCastException. Every
        /// member below relies on it being a PageSelectorViewModel.
        /// </summary>
        protected PageSelectorViewModel TypedViewModel => (PageSelectorViewModel)ViewModel;
        /// <summary>
        /// Write-only. True enables the layers header controls and shows the layers list; false
        /// disables them and hides the list.
        /// </summary>
        public bool HasLayers 
        {
            set
            {
                selectAllLayersCommandView.Enabled = value;
                selectAllLayersLabel.Enabled = value;
                expendLayersContainer.Enabled = value;
                layersScroll.Hidden = !value;
                
                // The show-hidden-pages control stays enabled without layers if any page item is a
                // layer. For example, value false with one item whose IsLayer is true gives true.
                // A null source or Items makes the comparison null, which is not true, so false.
                var hasLayers = value || _pagesSource?.Items?.Any(x => x.IsLayer) == true;
                showHiddenpagesCommandView.Enabled = hasLayers;
                showHiddenpageslabel.Enabled = hasLayers;
                // Recorded so ShowLayers can tell whether HasLayers really changed.
                _haslayers = value;
            }
        }
        
        
        /// <summary>
        /// Write-only. True reveals the strip and enables both arrows at full opacity. False hides
        /// the strip, drops it to alpha 0, and disables the arrows at 0.25 alpha.
        /// </summary>
        public bool HasSelectedPages 
        {
            set
            {
                if (value)
                {
                    selectedPagesCollectionView.Hidden = false;
                    selectedPagesScrollView.Hidden = false;
                    selectedPagesScrollView.Enabled = true;
                    selectedPagesScrollView.AlphaValue = 1;
                    scrollSelectedPagesBackCommand.Enabled = true;
                    scrollSelectedPagesBackIcon.AlphaValue = 1;
                    scrollSelectedPagesForwardCommand.Enabled = true;
                    scrollSelectedPagesForwardIcon.AlphaValue = 1;
                    // DocumentView was set to selectedPagesCollectionView in
                    // InitializeCustomViews, so this touches the same view as the first line of
                    // the branch.
                    selectedPagesScrollView.DocumentView.Hidden = false;
                    selectedPagesScrollView.Hidden = false;
                }
                else
                {
                    selectedPagesCollectionView.Hidden = true;
                    selectedPagesScrollView.Hidden = true;
                    selectedPagesScrollView.Enabled = false;
                    selectedPagesScrollView.AlphaValue = 0;
                    scrollSelectedPagesBackCommand.Enabled = false;
                    // The arrows use 0.25 alpha, the same dimming ScrollBackward and ScrollForward
                    // use at an end of the strip.
                    scrollSelectedPagesBackIcon.AlphaValue = 0.25f;
                    scrollSelectedPagesForwardCommand.Enabled = false;
                    scrollSelectedPagesForwardIcon.AlphaValue = 0.25f;
                    selectedPagesScrollView.DocumentView.Hidden = true;
                    selectedPagesScrollView.Hidden = true;
                }
            }
        }
        /// <summary>
        /// Pages shows the select-all-pages control at full opacity and Layers at half opacity.
        /// Any other value throws.
        /// </summary>
        public PageSelectorOption SelectorOption 
        {
            set
            {
                switch (value)
                {
                    case PageSelectorOption.Pages:
                        selectAllPagesCommandView.AlphaValue = 1;
                        break;
                    case PageSelectorOption.Layers:
                        selectAllPagesCommandView.AlphaValue = 0.5f;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// Write-only. It also sets the clear view's command, overriding the one assigned in
        /// InitializeBindings. False sets the command to null, so a click on the hidden view runs
        /// nothing.
        /// </summary>
        public bool CanClearSelection 
        {
            set
            {
                if (value)
                {
                    // With Pages null, the command becomes null even though the control is shown.
                    clearCommandView.Command = TypedViewModel.Pages?.ClearSelectionPagesCommand;
                    clearCommandView.Enabled = true;
                    clearLabel.AlphaValue = 1;
                    clearCommandView.Hidden = false;
                    clearLabel.Hidden = false;
                }
                else
                {
                    clearCommandView.Command = null;
                    clearCommandView.Enabled = false;
                    clearLabel.AlphaValue = 0.5f;
                    clearCommandView.Hidden = true;
                    clearLabel.Hidden = true;
                }
            }
        }
        /// <summary>
        /// Write-only and changes only the appearance of Select all layers: full opacity and white
        /// text, or 0.25 alpha and gray text. The command itself is left untouched.
        /// </summary>
        public bool CanSelectAll
        {
            set
            {
                if (value)
                {
                    selectAllLayersCheckMark.AlphaValue = 1;
                    selectAllLayersLabel.TextColor = NSColor.White;
                }
                else
                {
                    selectAllLayersCheckMark.AlphaValue = 0.25f;
                    selectAllLayersLabel.TextColor = NSColor.FromRgb(151, 151, 151);
                }
            }
        }
        /// <summary>
        /// Re-applies the state properties each time the view appears. A null Layers or Pages
        /// counts as false.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
     
            HasLayers = TypedViewModel.Layers?.HasLayers == true;
            // With Pages null, the lifted comparison null > 0 is false; with SelectedNumbers.Count
            // 0 it is also false, so the strip is hidden.
            HasSelectedPages = TypedViewModel.Pages?.SelectedNumbers.Count > 0;
            // Throws ArgumentOutOfRangeException for any value other than Pages or Layers.
            SelectorOption = TypedViewModel.SelectorOption;
            CanClearSelection = TypedViewModel.Pages?.CanClearSelection == true;
            CanSelectAll = TypedViewModel.Pages?.CanSelectAll == true;
        }

        /// <summary>
        /// Hides any open preview and drops the MvvmCross bindings made through CreateBinding.
        /// </summary>
        public override void ViewDidDisappear()
        {
            HidePreview();
            this.ClearAllBindings();
        }

        /// <summary>
        /// Reads _pagesSource, so InitializeCustomViews must already have run; otherwise assigning
        /// ItemsSource below throws NullReferenceException.
        /// </summary>
        protected override void InitializeBindings()
        {
            base.InitializeBindings();
            
            // Layers start collapsed and pages start expanded.
            SetupLayersContainer();
            SetupPagesContainer();
            
            // Both section headers share OnCollectionClicked, which tells them apart by the view
            // it receives.
            InitTintCommand(expendLayersContainer, OnCollectionClicked);
            InitTintCommand(expendpagesContainer, OnCollectionClicked);
            // If Pages or Layers is null, the view gets a null command and keeps its current
            // alpha.
            InitTintCommand(selectAllPagesCommandView, TypedViewModel.Pages?.SelectAllPagesCommand);
            InitTintCommand(selectAllLayersCommandView, TypedViewModel.Layers?.ClickSelectAllLayersSection);
            // The toggle is a new MvxCommand built without a can-execute check, so the control is
            // never dimmed by it. It does nothing while Pages is null.
            InitTintCommand(showHiddenpagesCommandView, new MvxCommand(() => { if (TypedViewModel.Pages != null) TypedViewModel.Pages.ShowHiddenPages = !TypedViewModel.Pages.ShowHiddenPages; }));

            // InitCommand rather than InitTintCommand, so no CanExecute dimming is applied here.
            // The clear control's look and command come from the CanClearSelection setter.
            InitCommand(clearCommandView, TypedViewModel.Pages?.ClearSelectionPagesCommand);
            // Flips the view model's scale-to-fit flag on each click.
            InitTintCommand(scaleToFitCommandView,  new MvxCommand(() => TypedViewModel.ScaleLayersToFit = !TypedViewModel.ScaleLayersToFit));
            // Dimmed to 0.5 while the navigate command cannot execute.
            InitTintCommand(navigateToInstrumentContainer, TypedViewModel.NavigateToInstrumentCommand);

            // The proceed control is enabled through a binding, not a command, while some page is
            // selected.
            AddBinding(proceedContainer, "Enabled", TypedViewModel, nameof(TypedViewModel.Pages) + "." + nameof(PagesViewModel.CanClearSelection));
            // Proceeding prints the chosen pages once paid, else pays for them.
            InitCommand(proceedContainer, new MvxAsyncCommand(() => TypedViewModel.IsPaid ? TypedViewModel.PrintCommand.ExecuteAsync() : TypedViewModel.PayCommand.ExecuteAsync()));

            // The part's layers, one row each (a row's click selects its layer); as they load and
            // are chosen, the layers section (only when it comes or goes, so a list the user
            // collapsed stays so), its count, the selected count and Select all's mark follow them.
            var layers = new PrintItemTableSource<PrintLayerItemModel, PrintLayerCell> { TableView = layersTableView, Owner = this };
            // The table gets its source before ItemsSource is set, so the source has its table
            // when items arrive.
            layersTableView.Source = layers;
            // A null Layers leaves ItemsSource null.
            layers.ItemsSource = TypedViewModel.Layers?.Items;
            // Called only when Layers is not null; it dereferences Layers without checks.
            void ShowLayers()
            {
                if (_haslayers != TypedViewModel.Layers.HasLayers)
                    HasLayers = TypedViewModel.Layers.HasLayers;
                layersCount.IntValue = TypedViewModel.Layers.TotalLayers;
                // AppResource.LayersCount is a format string filled with the selected-layer count.
                selectedLayersLabel.StringValue = string.Format(AppResource.LayersCount, TypedViewModel.Layers.TotalLayersSelected);
                selectAllLayersCheckMark.Hidden = !TypedViewModel.Layers.AreAllLayersSelected;
            }
            if (TypedViewModel.Layers != null)
            {
                ShowLayers();
                // Any property change of Layers reruns ShowLayers. The handler hops to the main
                // thread because it writes to AppKit views.
                TypedViewModel.Layers.PropertyChanged += (sender, args) => InvokeOnMainThread(ShowLayers);
            }

            // The pages collection shows the view model's pages, again after each change of them;
            // the pages header shows their count and the chosen count, as they load and are chosen.
            _pagesSource.ItemsSource = TypedViewModel.Pages?.Items;
            void ShowPages()
            {
                pagesCount.IntValue = TypedViewModel.Pages.TotalPages;
                selectedPagesCount.StringValue = string.Format(AppResource.PagesCount, TypedViewModel.Pages.TotalPagesSelected);
            }
            if (TypedViewModel.Pages != null)
            {
                ShowPages();
                // Any change to the pages list reloads the whole collection, then refreshes both
                // counts.
                TypedViewModel.Pages.Items.CollectionChanged += (sender, args) => InvokeOnMainThread(() => { pagesCollectionView.ReloadData(); ShowPages(); });
                // Listens on the page selector view model and ignores every property except
                // TotalPages.
                TypedViewModel.PropertyChanged += (sender, args) => { if (args.PropertyName == nameof(PageSelectorViewModel.TotalPages)) InvokeOnMainThread(ShowPages); };
            }
        }

        /// <summary>
        /// Wraps the two containers as rounded buttons and gives both check boxes a borderless
        /// custom box with a white fill at 15/100 = 0.15 alpha.
        /// </summary>
        protected override void SetElementsAppearance()
        {
            base.SetElementsAppearance();
            
            _proceedBtn = new RoundedButton(proceedContainer);
            _navigateToInstrumentBtn = new RoundedButton(navigateToInstrumentContainer);
            
            scaleTofitCheckMark.BoxType = NSBoxType.NSBoxCustom;
            scaleTofitCheckMark.BorderColor = NSColor.Clear;
            scaleTofitCheckMark.FillColor = NSColor.White.ColorWithAlphaComponent(15f / 100f);

            showHiddenPagesCheckmark.BoxType = NSBoxType.NSBoxCustom;
            showHiddenPagesCheckmark.BorderColor = NSColor.Clear;
            showHiddenPagesCheckmark.FillColor = NSColor.White.ColorWithAlphaComponent(15f / 100f);

            layerLabel.TextColor = NSColor.White;
            selectedLayersLabel.TextColor = NSColor.White;
            // Shows a count of 0 until ShowLayers writes the real value.
            selectedLayersLabel.StringValue = string.Format(AppResource.LayersCount, 0);
        }

        /// <summary>
        /// Sets sizes, creates the pages and strip sources, and wires the strip's click, scroll and
        /// relayout handling.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // Adds 10 points of vertical space between layer rows, with no horizontal spacing.
            layersTableView.IntercellSpacing = new CoreGraphics.CGSize(0, 10);
            
            // The layers table starts one row tall.
            layersTableHeightConstraint.Constant = layersTableView.RowHeight;
            // Fixes the pages collection at 86 * 2 + 22 = 194 points.
            pagesCollectionHeightConstraint.Constant = 86 * 2 + 22;
            
            // The cell identifier passed here must match the item registered for
            // pagesCollectionView.
            _pagesSource = new PrintPagesCollectionSource(pagesCollectionView, PrintPageCollectionViewItem.Identifier);
            pagesCollectionView.DataSource = _pagesSource;
          
            _pagesDelegate = new SelectableCollectionViewDelegate();
            // The delegate's ItemsStateChanged event drives page selection through
            // OnPagesStateChanged.
            _pagesDelegate.ItemsSelectedEvent += OnPagesSelectedChanged;
            _pagesDelegate.ItemsStateChanged += OnPagesStateChanged;
            pagesCollectionView.Delegate = _pagesDelegate;
            
            // The strip scrolls the selected-pages collection, as the layout nests them.
            selectedPagesScrollView.DocumentView = selectedPagesCollectionView;
            selectedPagesCollectionView.Hidden = true;
            // Strip items use the page-range item identifier.
            _selectedPagesSource = new SelectedPagesSource(selectedPagesCollectionView, PagesRangeCollectionViewItem.Identifier);
            selectedPagesCollectionView.DataSource = _selectedPagesSource;
            // A click on the strip finds the item under the pointer and, if its Id parses as an
            // int, opens the preview for that page at the click point.
            selectedPagesCollectionView.AddGestureRecognizer(new NSClickGestureRecognizer(gesture =>
            {
                // Measured in the root view's coordinates, since ShowPreview adds the preview to
                // View and its frame is set in that space.
                var mainScreenLocation = gesture.LocationInView(View);
                var location = gesture.LocationInView(selectedPagesCollectionView);
                // A click between items gives no matching path, so the loop finds nothing and the
                // click is ignored.
                var path = selectedPagesCollectionView.GetIndexPath(location);

                foreach(var indexPath in _selectedPagesSource.Paths)
                {
                    if(indexPath == path)
                    {
                        // A null item or an Id that does not parse as an int also ignores the
                        // click.
                        if(int.TryParse(_selectedPagesSource.Items[path.Item]?.Id, out var intId))
                        {
                            _previewIndexPath = indexPath;
                            if (!_isSaveRatioSubscribed)
                            {
                                _isSaveRatioSubscribed = true;
                                previewSelectedPage.OnSaveRatio += (page, ratio) =>
                                {
                                    // Applies the ratio to the item stored in _previewIndexPath
                                    // when the event fires, then reloads every strip item.
                                    _selectedPagesSource.SetRatio(_previewIndexPath, ratio);
                                    _selectedPagesSource.ReloadItems(_selectedPagesSource.Paths);
                                };
                            }

                            previewSelectedPage.Page = null;
                            previewSelectedPage.IsScratchable = true;
                            // Placed at the click point with a 1 by 1 size.
                            previewSelectedPage.Frame = new CoreGraphics.CGRect(mainScreenLocation, new CoreGraphics.CGSize(1, 1));
                            previewSelectedPage.Page = intId;

                            ShowPreview();
                            
                            // Stops at the first matching path.
                            return;
                        }
                    }
                }
            }));
            
            // Makes both clip views post frame and bounds change notifications as they scroll or
            // resize; AppKit posts these only while the flags are set.
            pagesScroll.ContentView.PostsFrameChangedNotifications = true;
            pagesScroll.ContentView.PostsBoundsChangedNotifications = true;
            
            layersScroll.ContentView.PostsBoundsChangedNotifications = true;
            layersScroll.ContentView.PostsFrameChangedNotifications = true;

            // Scrolled reports an array of ScrollPosition values, handled by
            // SelectedPagesScrolled.
            selectedPagesScrollView.Scrolled += SelectedPagesScrolled;
            // On relayout the preview is hidden, because it was placed in the old layout. The
            // strip's content is then centred vertically in the scroll view's superview.
            selectedPagesScrollView.OnRelayout += (s, e)  =>
            {
                HidePreview();
                
                // For example, a superview height of 100 and a content height of 60 give y = 0.5 *
                // 40 = 20.
                var y = 0.5f * (selectedPagesScrollView.Superview.Bounds.Height - selectedPagesScrollView.DocumentView.Bounds.Height);
                selectedPagesScrollView.DocumentView.Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(selectedPagesScrollView.Frame.X, y), selectedPagesScrollView.DocumentView.Frame.Size);
            };
        }

        /// <summary>The view runs the command on a click.</summary>
        private void InitCommand(ViewWithCommand view, ICommand command)
        {
            view.Command = command;
        }

        /// <summary>
        /// The view runs the command on a click and is dimmed while the command cannot run.
        /// </summary>
        private void InitTintCommand(ViewWithCommand view, ICommand command)
        {
            InitCommand(view, command);
            // A null command leaves the view's alpha unchanged.
            if (command == null)
                return;
            // Alpha is 1 while the command can execute and 0.5 otherwise, and it is re-evaluated
            // on every CanExecuteChanged.
            view.AlphaValue = command.CanExecute(null) ? 1 : 0.5f;
            command.CanExecuteChanged += (s, e) => view.AlphaValue = command.CanExecute(null) ? 1 : 0.5f;
        }

        /// <summary>A click on the view calls the handler with the clicked view.</summary>
        private void InitTintCommand(ViewWithCommand view, Action<object, NSView> clicked)
        {
            // Passes the registered view itself as the second argument, so the handler can compare
            // it against the outlets.
            view.Callback = sender => clicked(sender, view);
        }

        /// <summary>Binds the target's property to the view model's property (this view's data context).</summary>
        private void AddBinding(NSObject target, string targetProperty, object source, string sourceProperty)
        {
            // The property paths are strings, so a renamed property surfaces only when the binding
            // is applied at runtime.
            this.CreateBinding(target).For(targetProperty).To(sourceProperty).Apply();
        }

        private void SetupLayersContainer()
        {
            _layersAccordionView = new AccordionView(layersContainer, collapsedLayersIcon, expendLayersIcon);
            _layersAccordionView.Update(false);
        }

        private void SetupPagesContainer()
        {
            _pagesAccordionView = new AccordionView(pagesContainer, collapsedPagesIcon, expendPagesIcon);
            _pagesAccordionView.Update(true);
        }

        /// <summary>
        /// Any scroll hides the preview. Only events containing Start or End touch the arrows. For
        /// example, {Start} disables back and enables forward, {End} does the reverse, and {Start,
        /// End} disables both. Middle positions leave the arrows as they were.
        /// </summary>
        private void SelectedPagesScrolled(object sender, ScrollPosition[] e)
        {
            var frozenEvents = new[] { ScrollPosition.End, ScrollPosition.Start };
            var arrayIntersection = e.Intersect(frozenEvents).ToArray();

            HidePreview();
            
            if (arrayIntersection.Any())
            {
                ScrollBackward(arrayIntersection.Any(au=> au==ScrollPosition.Start));
                ScrollForward(arrayIntersection.Any(au => au == ScrollPosition.End));
            }
        }

        /// <summary>At the start of the strip the back arrow is disabled and dimmed.</summary>
        private void ScrollBackward(bool atStart)
        {
            scrollSelectedPagesBackCommand.Enabled = !atStart;
            scrollSelectedPagesBackIcon.AlphaValue = atStart ? 0.25f : 1;
        }

        /// <summary>At the end of the strip the forward arrow is disabled and dimmed.</summary>
        private void ScrollForward(bool atEnd)
        {
            scrollSelectedPagesForwardCommand.Enabled = !atEnd;
            scrollSelectedPagesForwardIcon.AlphaValue = atEnd ? 0.25f : 1;
        }

        private void OnSelectedPagesItemClicked(PagesRangeItemModel model)
        {
        }

        /// <summary>The page preview shows over the page selector.</summary>
        private void ShowPreview()
        {
            // The preview outlet is added to the root view only if it has no superview yet, so
            // repeated previews never add it twice.
            if (previewSelectedPage.Superview == null)
                View.AddSubview(previewSelectedPage);
            previewSelectedPage.Hidden = false;
        }

        /// <summary>
        /// Only hides the preview; it stays in the view hierarchy for the next ShowPreview.
        /// </summary>
        private void HidePreview()
        {
            previewSelectedPage.Hidden = true;
        }

        /// <summary>
        /// Handles clicks on either section header: the container, its collapsed icon, its label or
        /// its count. For the layers header, with layersCount 3 and the layers list visible, the
        /// layers accordion collapses, the pages accordion expands and the list is hidden. A blank
        /// or zero count only collapses the layers accordion.
        /// </summary>
        private void OnCollectionClicked(object sender, NSView clickedView)
        {
            if (clickedView == expendLayersContainer || clickedView == collapsedLayersIcon || clickedView == layerLabel || clickedView == layersCount)
            {
                _layersAccordionView.Update(false);
                // The blank check comes first so IntValue is read only from a non-empty field.
                if (!string.IsNullOrWhiteSpace(layersCount.StringValue) && layersCount.IntValue > 0)
                {
                    if (layersScroll.Hidden == false)
                        _pagesAccordionView.Update(true);
                    layersScroll.Hidden = !layersScroll.Hidden;
                }
            }

            else if (clickedView == expendpagesContainer || clickedView == collapsedPagesIcon || clickedView == pagesLabel || clickedView == pagesCount)
            {
                // Unlike the layers branch, pages toggle without any count check.
                _pagesAccordionView.Update(false);
                if (pagesScroll.Hidden == false)
                    _layersAccordionView.Update(true);
                pagesScroll.Hidden = !pagesScroll.Hidden;
            }
        }

        private void OnPagesSelectedChanged(object sender, NSSet indexPaths)
        {
        }

        /// <summary>
        /// For each index path reported, copies the collection item's Selected flag into the page
        /// view model at the same Item index. The section is ignored, so one section is assumed.
        /// Paths with no entry in Items keep their previous IsSelected.
        /// </summary>
        private void OnPagesStateChanged(object sender, CollectionViewItemsStateChangedEventArgs args)
        {
            var pages = args.IndexPathsForPages;

            foreach (var page in pages)
            {
                if (args.Items.TryGetValue(page, out var collectionViewItem))
                {
                    var viewModel = _pagesSource.Items[page.Item];
                    viewModel.IsSelected = collectionViewItem.Selected;
                }
            }

            // The pages view model commits the selection only after every visible item's
            // IsSelected has been updated.
            TypedViewModel.Pages?.CommitRangeSelection();
        }


        #region ReleaseDesignerOutlets
        /// <summary>
        /// Each outlet is connected by name from the interface file; names such as
        /// expendLayersContainer must match it exactly.
        /// </summary>
        [Outlet]
        private ViewWithCommand clearCommandView { get; set; }
        [Outlet]
        private NSTextField clearLabel { get; set; }
        [Outlet]
        private NSImageView collapsedLayersIcon { get; set; }
        [Outlet]
        private NSImageView collapsedPagesIcon { get; set; }
        [Outlet]
        private ViewWithCommand expendLayersContainer { get; set; }
        [Outlet]
        private NSImageView expendLayersIcon { get; set; }
        [Outlet]
        private ViewWithCommand expendpagesContainer { get; set; }
        [Outlet]
        private NSImageView expendPagesIcon { get; set; }
        [Outlet]
        private NSTextField layerLabel { get; set; }
        [Outlet]
        private NSView layersContainer { get; set; }
        [Outlet]
        private NSTextField layersCount { get; set; }
        [Outlet]
        private NSScrollView layersScroll { get; set; }
        [Outlet]
        private NSLayoutConstraint layersTableHeightConstraint { get; set; }
        [Outlet]
        private Wellevia.ClientApp.Mac.TableSources.WelleviaTableView layersTableView { get; set; }
        [Outlet]
        private ViewWithCommand navigateToInstrumentContainer { get; set; }
        [Outlet]
        private NSLayoutConstraint pagesCollectionHeightConstraint { get; set; }
        [Outlet]
        private MultiSelectionCollectionView pagesCollectionView { get; set; }
        [Outlet]
        private NSView pagesContainer { get; set; }
        [Outlet]
        private NSTextField pagesCount { get; set; }
        [Outlet]
        private NSTextField pagesLabel { get; set; }
        [Outlet]
        private NSScrollView pagesScroll { get; set; }
        [Outlet]
        private ViewWithCommand proceedContainer { get; set; }
        [Outlet]
        private NSBox scaleTofitCheckMark { get; set; }
        [Outlet]
        private ViewWithCommand scaleToFitCommandView { get; set; }
        [Outlet]
        private NSTextField scaleToFitLabel { get; set; }
        [Outlet]
        private ViewWithCommand scrollSelectedPagesBackCommand { get; set; }
        [Outlet]
        private NSImageView scrollSelectedPagesBackIcon { get; set; }
        [Outlet]
        private ViewWithCommand scrollSelectedPagesForwardCommand { get; set; }
        [Outlet]
        private NSImageView scrollSelectedPagesForwardIcon { get; set; }
        [Outlet]
        private NSBox selectAllLayersCheckMark { get; set; }
        [Outlet]
        private ViewWithCommand selectAllLayersCommandView { get; set; }
        [Outlet]
        private NSTextField selectAllLayersLabel { get; set; }
        [Outlet]
        private ViewWithCommand selectAllPagesCommandView { get; set; }
        [Outlet]
        private NSTextField selectAllPagesLabel { get; set; }
        [Outlet]
        private NSTextField selectedLayersLabel { get; set; }
        [Outlet]
        private NSCollectionView selectedPagesCollectionView { get; set; }
        [Outlet]
        private NSTextField selectedPagesCount { get; set; }
        [Outlet]
        private StripHorizontalScroll selectedPagesScrollView { get; set; }
        [Outlet]
        private PreviewSelectedPageView previewSelectedPage { get; set; }
        [Outlet]
        private NSBox showHiddenPagesCheckmark { get; set; }
        [Outlet]
        private ViewWithCommand showHiddenpagesCommandView { get; set; }
        [Outlet]
        private NSTextField showHiddenpageslabel { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks make a second call skip the
        /// outlets already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (clearCommandView != null)
            {
                clearCommandView.Dispose();
                clearCommandView = null;
            }

            if (clearLabel != null)
            {
                clearLabel.Dispose();
                clearLabel = null;
            }

            if (collapsedLayersIcon != null)
            {
                collapsedLayersIcon.Dispose();
                collapsedLayersIcon = null;
            }

            if (collapsedPagesIcon != null)
            {
                collapsedPagesIcon.Dispose();
                collapsedPagesIcon = null;
            }

            if (expendLayersContainer != null)
            {
                expendLayersContainer.Dispose();
                expendLayersContainer = null;
            }

            if (expendLayersIcon != null)
            {
                expendLayersIcon.Dispose();
                expendLayersIcon = null;
            }

            if (expendpagesContainer != null)
            {
                expendpagesContainer.Dispose();
                expendpagesContainer = null;
            }

            if (expendPagesIcon != null)
            {
                expendPagesIcon.Dispose();
                expendPagesIcon = null;
            }

            if (layerLabel != null)
            {
                layerLabel.Dispose();
                layerLabel = null;
            }

            if (layersContainer != null)
            {
                layersContainer.Dispose();
                layersContainer = null;
            }

            if (layersCount != null)
            {
                layersCount.Dispose();
                layersCount = null;
            }

            if (layersScroll != null)
            {
                layersScroll.Dispose();
                layersScroll = null;
            }

            if (layersTableHeightConstraint != null)
            {
                layersTableHeightConstraint.Dispose();
                layersTableHeightConstraint = null;
            }

            if (layersTableView != null)
            {
                layersTableView.Dispose();
                layersTableView = null;
            }

            if (navigateToInstrumentContainer != null)
            {
                navigateToInstrumentContainer.Dispose();
                navigateToInstrumentContainer = null;
            }

            if (pagesCollectionHeightConstraint != null)
            {
                pagesCollectionHeightConstraint.Dispose();
                pagesCollectionHeightConstraint = null;
            }

            if (pagesCollectionView != null)
            {
                pagesCollectionView.Dispose();
                pagesCollectionView = null;
            }

            if (pagesContainer != null)
            {
                pagesContainer.Dispose();
                pagesContainer = null;
            }

            if (pagesCount != null)
            {
                pagesCount.Dispose();
                pagesCount = null;
            }

            if (pagesLabel != null)
            {
                pagesLabel.Dispose();
                pagesLabel = null;
            }

            if (pagesScroll != null)
            {
                pagesScroll.Dispose();
                pagesScroll = null;
            }

            if (proceedContainer != null)
            {
                proceedContainer.Dispose();
                proceedContainer = null;
            }

            if (scaleTofitCheckMark != null)
            {
                scaleTofitCheckMark.Dispose();
                scaleTofitCheckMark = null;
            }

            if (scaleToFitCommandView != null)
            {
                scaleToFitCommandView.Dispose();
                scaleToFitCommandView = null;
            }

            if (scaleToFitLabel != null)
            {
                scaleToFitLabel.Dispose();
                scaleToFitLabel = null;
            }

            if (scrollSelectedPagesBackCommand != null)
            {
                scrollSelectedPagesBackCommand.Dispose();
                scrollSelectedPagesBackCommand = null;
            }

            if (scrollSelectedPagesBackIcon != null)
            {
                scrollSelectedPagesBackIcon.Dispose();
                scrollSelectedPagesBackIcon = null;
            }

            if (scrollSelectedPagesForwardCommand != null)
            {
                scrollSelectedPagesForwardCommand.Dispose();
                scrollSelectedPagesForwardCommand = null;
            }

            if (scrollSelectedPagesForwardIcon != null)
            {
                scrollSelectedPagesForwardIcon.Dispose();
                scrollSelectedPagesForwardIcon = null;
            }

            if (selectAllLayersCheckMark != null)
            {
                selectAllLayersCheckMark.Dispose();
                selectAllLayersCheckMark = null;
            }

            if (selectAllLayersCommandView != null)
            {
                selectAllLayersCommandView.Dispose();
                selectAllLayersCommandView = null;
            }

            if (selectAllLayersLabel != null)
            {
                selectAllLayersLabel.Dispose();
                selectAllLayersLabel = null;
            }

            if (selectAllPagesCommandView != null)
            {
                selectAllPagesCommandView.Dispose();
                selectAllPagesCommandView = null;
            }

            if (selectAllPagesLabel != null)
            {
                selectAllPagesLabel.Dispose();
                selectAllPagesLabel = null;
            }

            if (selectedLayersLabel != null)
            {
                selectedLayersLabel.Dispose();
                selectedLayersLabel = null;
            }

            if (selectedPagesCollectionView != null)
            {
                selectedPagesCollectionView.Dispose();
                selectedPagesCollectionView = null;
            }

            if (selectedPagesCount != null)
            {
                selectedPagesCount.Dispose();
                selectedPagesCount = null;
            }

            if (selectedPagesScrollView != null)
            {
                selectedPagesScrollView.Dispose();
                selectedPagesScrollView = null;
            }

            if (previewSelectedPage != null)
            {
                previewSelectedPage.Dispose();
                previewSelectedPage = null;
            }

            if (showHiddenPagesCheckmark != null)
            {
                showHiddenPagesCheckmark.Dispose();
                showHiddenPagesCheckmark = null;
            }

            if (showHiddenpagesCommandView != null)
            {
                showHiddenpagesCommandView.Dispose();
                showHiddenpagesCommandView = null;
            }

            if (showHiddenpageslabel != null)
            {
                showHiddenpageslabel.Dispose();
                showHiddenpageslabel = null;
            }
        }
        #endregion

        /// <summary>
        /// Pairs a section container with its collapsed and expanded icons so the three always
        /// switch together.
        /// </summary>
        class AccordionView
        {
            private readonly NSView _container;
            private readonly NSImageView _collapsedIcon;
            private readonly NSImageView _expandedIcon;

            public AccordionView(NSView container, NSImageView collapsedIcon, NSImageView expendedIcon)
            {
                _container = container;
                _collapsedIcon = collapsedIcon;
                _expandedIcon = expendedIcon;
            }

            /// <summary>
            /// Update(true) shows the container and the expanded icon and hides the collapsed icon.
            /// Update(false) does the opposite.
            /// </summary>
            public void Update(bool expend)
            {
                _container.Hidden = !expend;
                _collapsedIcon.Hidden = expend;
                _expandedIcon.Hidden = !expend;
            }
        }
    }
}
