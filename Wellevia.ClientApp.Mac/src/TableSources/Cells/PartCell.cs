/*
 * Shows one part as a row: its upper-cased title, cover, lock and timer, commands to save it to
 * the library and open its menu, and a strip of instrument covers whose width comes from the icon
 * count. For an InstrumentViewModel, a button opens a nested table of MovementCell rows. The
 * table's height is driven by IsExpanded through a write-only property that re-reads the view
 * model. SetupCellView creates the mediator that OnCellResized and DisplayedInNavigator write to,
 * so those two can be set only after it has run. Clicks report the row index through
 * OnCellSelection.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Infrastructure;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("PartCell")]
    public partial class PartCell : BaseTableViewCell<PartViewModel>
    {
        /// <summary>
        /// Created in SetupCellView from this cell and its current view model, and null until then.
        /// </summary>
        private PartCellViewContentMediator viewContentMediator;

        /// <summary>
        /// Runs with the cell's row when the part is clicked.
        /// </summary>
        public event Action<nint> OnCellSelection;

        /// <summary>
        /// Lets the base handle the click, then reports the cell's row. Without a host table the
        /// row is -1, and NSTableView also returns -1 for a view it does not contain.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            OnCellSelection?.Invoke(TableHost?.RowForView(this) ?? -1);
        }

        /// <summary>
        /// Write-only. The callback is passed straight to the mediator, which must already exist.
        /// </summary>
        public Action<nfloat> OnCellResized
        {
            set
            {
                viewContentMediator.OnCellResized = value;
            }
        }

        /// <summary>
        /// Write-only flag passed to the mediator. Setting it before SetupCellView throws, because
        /// the mediator is still null.
        /// </summary>
        public bool DisplayedInNavigator
        {
            set
            {
                viewContentMediator.DisplayedInNavigator = value;
            }
        }

        protected override void SetupCellView()
        {
            // A new mediator is made each time the view is set up, and it holds the view model
            // current at that moment.
            viewContentMediator = new PartCellViewContentMediator(this, ViewModel);
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<PartCell, PartViewModel>())
            {
                // The part, the instrument strip width and the movements section are set here. The
                // width reads the view model once, so later changes to the instrument count do not
                // show until the bindings run again; the movements section follows IsExpanded.
                BindPart();
                BindInstrument();
                ToggleMovementsVisibility();
                // The movements button opens and closes the list of the part's movements.
                BindControl(btnMovements, vm => ((InstrumentViewModel)vm).ExpandCommand);
                // The movements section is shown or hidden by IsMultiMovement.
                BindVisibility(viewMovementsContainer, vm => ((InstrumentViewModel)vm).IsMultiMovement);
                // This binding targets the IsExpanded setter below. That setter ignores the value
                // and re-reads the view model, so each change to IsExpanded resizes the movements
                // table.
                set.Bind(this).For(nameof(IsExpanded)).To(vm => ((InstrumentViewModel)vm).IsExpanded);
                // The nested table gets a source built over the instrument's Movements. When the
                // view model is not an InstrumentViewModel, the collection passed is null.
                tblMovements.Source = Views.MyLibrary.LibraryItemsTableSource<MovementViewModel, MovementCell>.Create(tblMovements, (ViewModel as InstrumentViewModel)?.Movements);

                set.Apply();
            }
        }

        /// <summary>
        /// The title is upper-cased in the binding path and again in the converter. It is then
        /// drawn in the 14-point system font, white, with 2 points of extra letter spacing, so
        /// "Cello" shows as CELLO.
        /// </summary>
        void BindPart()
        {
            BindAttributedText(lblPartName,
                               vm => vm.Title.ToUpper(),
                               (str) => new NSAttributedString(str.ToUpper(), new NSStringAttributes {
                                                               Font = NSFont.SystemFontOfSize(14),
                                                               ForegroundColor = Colors.WhiteColor, KerningAdjustment = 2 }));
            // The two command views run the view model's library save toggle and its context menu
            // command when used.
            BindControl(viewCommandAddToLibrary, vm => vm.LibrarySaveToggleCommand);
            BindControl(viewCommandContextMenu, vm => vm.ShowContextMenuCommand);
            // The timer block is visible for paid parts, and its label shows RemainedPrintTime.
            BindVisibility(viewContainerTimer, vm => ((InstrumentViewModel)vm).IsPaid);
            BindControl(lblTimer, vm => ((InstrumentViewModel)vm).RemainedPrintTime);
        }

        void BindInstrument()
        {
            // The cover binding is given ImageService.DefaultImage as its default image, and the
            // lock icon follows IsRestricted.
            BindImage(imgCover, vm => vm.Cover, ImageService.DefaultImage);
            BindVisibility(imgLock, vm => ((InstrumentViewModel)vm).IsRestricted);

            // One icon needs one cover width. For n icons the strip holds n covers and n - 1 gaps,
            // so with 3 icons it is 3 × DefaultCoverHeight + 2 × CoverHorizontalSpace. With 0
            // icons the formula gives minus one CoverHorizontalSpace. The count is read once,
            // here.
            constraintInstrumentsWidth.Constant = ViewModel.Icons.Count == 1 ? Constants.DefaultCoverHeight : Constants.DefaultCoverHeight * ViewModel.Icons.Count + Constants.CoverHorizontalSpace * (ViewModel.Icons.Count - 1);
            // Turning the constraint off and on again removes it and adds it back with the new
            // constant.
            constraintInstrumentsWidth.Active = false;
            constraintInstrumentsWidth.Active = true;
        }

        /// <summary>
        /// The movements section opens or closes as the part's IsExpanded changes.
        /// </summary>
        public bool IsExpanded
        {
            set => ToggleMovementsVisibility();
        }

        /// <summary>
        /// Reads IsExpanded fresh from the view model. A null view model, or one that is not an
        /// InstrumentViewModel, counts as collapsed.
        /// </summary>
        void ToggleMovementsVisibility()
        {
            // Expanded gives the table DefaultMovementRowsHeight and collapsed gives 0, which
            // hides the rows without removing the table.
            constraintMovementsTableHeight.Constant = (ViewModel as InstrumentViewModel)?.IsExpanded == true ? Constants.DefaultMovementRowsHeight : 0;
            constraintMovementsTableHeight.Active = false;
            constraintMovementsTableHeight.Active = true;

            // The arrow and the label flip with the state: an up arrow and the hide text when
            // open, a down arrow and the show text when closed.
            imgMovements.Image = (ViewModel as InstrumentViewModel)?.IsExpanded == true ? ImageService.Arrow_up : ImageService.Arrow_down;
            lblMovements.StringValue = (ViewModel as InstrumentViewModel)?.IsExpanded == true ? LocalStrings.HideMovements : LocalStrings.ShowMovements;
        }

        [Outlet]
        ViewWithCommand btnMovements { get; set; }

        [Outlet]
        NSCollectionView collectionViewInsrtuments { get; set; }

        [Outlet]
        NSLayoutConstraint constraintInstrumentsWidth { get; set; }

        [Outlet]
        NSLayoutConstraint constraintMovementsTableHeight { get; set; }

        [Outlet]
        NSImageView imgPrint { get; set; }

        [Outlet]
        NSImageView imgContextMenu { get; set; }

        [Outlet]
        MvxCachedImageView imgCover { get; set; }

        [Outlet]
        NSImageView imgLock { get; set; }

        [Outlet]
        NSImageView imgMovements { get; set; }

        [Outlet]
        NSTextField lblMovements { get; set; }

        [Outlet]
        WelleviaTextField lblPartName { get; set; }

        [Outlet]
        NSTextField lblTimer { get; set; }

        [Outlet]
        NSView selectedBackground { get; set; }

        [Outlet]
        NSTableView tblMovements { get; set; }

        [Outlet]
        ViewWithCommand viewCommandAddToLibrary { get; set; }

        [Outlet]
        ViewWithCommand viewCommandContextMenu { get; set; }

        [Outlet]
        NSStackView viewContainerTimer { get; set; }

        [Outlet]
        NSView viewMovementsContainer { get; set; }

        [Outlet]
        ViewWithCommand viewPartContainer { get; set; }

        /// <summary>
        /// Each designer outlet is disposed and its reference cleared. The null checks let a second
        /// call pass over what is already gone.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnMovements != null)
            {
                btnMovements.Dispose();
                btnMovements = null;
            }

            if (collectionViewInsrtuments != null)
            {
                collectionViewInsrtuments.Dispose();
                collectionViewInsrtuments = null;
            }

            if (constraintInstrumentsWidth != null)
            {
                constraintInstrumentsWidth.Dispose();
                constraintInstrumentsWidth = null;
            }

            if (constraintMovementsTableHeight != null)
            {
                constraintMovementsTableHeight.Dispose();
                constraintMovementsTableHeight = null;
            }

            if (imgPrint != null)
            {
                imgPrint.Dispose();
                imgPrint = null;
            }

            if (imgContextMenu != null)
            {
                imgContextMenu.Dispose();
                imgContextMenu = null;
            }

            if (imgCover != null)
            {
                imgCover.Dispose();
                imgCover = null;
            }

            if (imgLock != null)
            {
                imgLock.Dispose();
                imgLock = null;
            }

            if (imgMovements != null)
            {
                imgMovements.Dispose();
                imgMovements = null;
            }

            if (lblMovements != null)
            {
                lblMovements.Dispose();
                lblMovements = null;
            }

            if (lblPartName != null)
            {
                lblPartName.Dispose();
                lblPartName = null;
            }

            if (lblTimer != null)
            {
                lblTimer.Dispose();
                lblTimer = null;
            }

            if (selectedBackground != null)
            {
                selectedBackground.Dispose();
                selectedBackground = null;
            }

            if (tblMovements != null)
            {
                tblMovements.Dispose();
                tblMovements = null;
            }

            if (viewCommandAddToLibrary != null)
            {
                viewCommandAddToLibrary.Dispose();
                viewCommandAddToLibrary = null;
            }

            if (viewCommandContextMenu != null)
            {
                viewCommandContextMenu.Dispose();
                viewCommandContextMenu = null;
            }

            if (viewContainerTimer != null)
            {
                viewContainerTimer.Dispose();
                viewContainerTimer = null;
            }

            if (viewMovementsContainer != null)
            {
                viewMovementsContainer.Dispose();
                viewMovementsContainer = null;
            }

            if (viewPartContainer != null)
            {
                viewPartContainer.Dispose();
                viewPartContainer = null;
            }
        }
    }
}
