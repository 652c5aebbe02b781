/*
 * Table cell for one instrument filter item: it shows the item's name and count, buttons that
 * raise, lower or reset the count, and a command view whose click toggles the item's selection.
 * SetBindings builds a property-changed handler, and ViewDidMoveToSuperview attaches it to
 * whichever item the cell shows at the time and detaches it from the previous one, so a reused
 * cell follows only its current item. Each Count or IsSelected change does several things: it
 * re-enables the minus button, rewrites the count and re-evaluates which controls show. It also
 * resizes the cell to the table width and recolors it by row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class InstrumentCell : BaseTableViewCell<InstrumentFilterItem>
    {
        /// <summary>
        /// The item the handler is attached to; null while the cell is out of a superview.
        /// </summary>
        private InstrumentFilterItem _item;
        private PropertyChangedEventHandler _itemChanged;

        public void AlterBackgroundColor(nint rowIndex)
        {
            // Odd rows get the plain gray; even rows get the gray with a changed alpha component,
            // so neighbouring rows differ.
            Layer.BackgroundColor = rowIndex % 2 == 1 ? Colors.GrayBackground.CGColor : Colors.GrayBackground.ColorWithAlphaComponent(0% - 0.05f).CGColor;
        }

        public bool IsSelected 
        {
            set
            {
                if (value)
                {
                    this.btnDecrement.Hidden = false;
                    this.btnDelete.Hidden = false;
                    this.btnIncrement.Hidden = false;
                    this.viewCountControl.Hidden = false; 
                    this.lblCount.StringValue = ViewModel.Count.ToString();
                }
                else
                {
                    // Only the deselect branch checks for a null ViewModel; selecting while it is
                    // null throws at the count text below.
                    if (ViewModel == null) return;
                    this.btnDecrement.Hidden = true;
                    this.btnDelete.Hidden = true;
                    this.btnIncrement.Hidden = true;
                    this.viewCountControl.Hidden = true;
                    this.lblCount.StringValue = "";

                }
            }
        }

        protected override void SetupCellView()
        {
            Layer.BackgroundColor = Colors.GrayBackground.CGColor;
            this.btnDecrement.Image = NSImage.ImageNamed("Minus");
            this.btnDelete.Image = NSImage.ImageNamed(ButtonIcons.Cross);
            this.btnIncrement.Image = NSImage.ImageNamed(ButtonIcons.Plus);
            base.SetupCellView();

            this.boxBtnAdd.Layer.Hidden = true;

            if (ViewModel == null) return;
            
            // The minus button starts disabled for a zero count; the handler re-enables it once
            // the count rises.
            if(ViewModel.Count == 0)
                this.btnDecrement.Enabled = false;
        }

        /// <summary>
        /// A reused cell leaves the item it showed for the row's item, and shows its count,
        /// controls and click.
        /// </summary>
        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            if (_item != null) _item.PropertyChanged -= _itemChanged;
            // Nothing is attached when the cell has no superview or SetBindings has not made a
            // handler yet.
            _item = Superview == null || _itemChanged == null ? null : ViewModel;
            if (_item == null) return;
            _item.PropertyChanged += _itemChanged;
            // Running the handler once shows the item's current state without waiting for a
            // change.
            _itemChanged(_item, new PropertyChangedEventArgs(nameof(InstrumentFilterItem.Count)));
        }

        protected override void SetBindings()
        {
            // Every handler below reads ViewModel, so nothing is wired while it is null.
            if (ViewModel == null) return;

            BindControl(lbl, vm => vm.Name);
            
            // The handler follows the item the cell shows (ViewDidMoveToSuperview); a pick or a
            // count change shows on the row.
            _itemChanged = (sender, args) =>
            {
                if (args.PropertyName != nameof(InstrumentFilterItem.Count) && args.PropertyName != nameof(InstrumentFilterItem.IsSelected)) return;
                this.btnDecrement.Enabled = ViewModel.Count > 0;
                this.lblCount.StringValue = ViewModel.Count.ToString();
                // isSelection stays true only for an unselected item with a zero count. For
                // example, an unselected item with count 3 gives false and its controls hide,
                // while an unselected item at 0 gets its controls shown.
                var isSelection = true;
                if(ViewModel.IsSelected ||  ViewModel.Count > 0) isSelection = false;

                // With the command view disabled, insets are cleared, the cell and command view
                // take the table's width, and a click toggles selection before deselecting;
                // otherwise a click deselects first and then toggles.
                if (!this.viewCommand.Enabled)
                {
                    btnDecrement.AlignmentRectInsets = new NSEdgeInsets(0, 0, 0, 0);
                    btnDelete.AlignmentRectInsets = new NSEdgeInsets(0, 0, 0, 0);
                    btnIncrement.AlignmentRectInsets = new NSEdgeInsets(0, 0, 0, 0);
                    var skeyFrame = (TableHost as NSView).Frame;

                    Frame = new CGRect(Frame.Location, new CGSize(skeyFrame.Width, Frame.Height));
                    viewCommand.Frame = new CGRect(Frame.Location, new CGSize(skeyFrame.Width, Frame.Height));
                    ((CustomControls.ViewWithCommand)viewCommand).Callback = (obj) =>
                    {

                        viewSelectable(!ViewModel.IsSelected);
                        this.IsSelected = false;
                    };
                }
                else
                {
                    ((CustomControls.ViewWithCommand)viewCommand).Callback = (obj) =>
                    {
                        IsSelected = false;
                        viewSelectable(!ViewModel.IsSelected);

                    };
                }
                this.IsSelected = ViewModel.IsSelected ? true : isSelection;
                // Row 0 is used when the cell has no table.
                AlterBackgroundColor(TableHost?.RowForView(this) ?? 0);
            };

            btnDecrement.Activated += (sender, e) => 
            {
                // Decrement lowers the count; at zero it is a no-op.
                ViewModel.DecreaseCountCommand.Execute(null);
            };
            
            btnDelete.Activated += (sender, e) => 
            {
                ViewModel.ResetCountCommand.Execute(null);
            };
            
            btnIncrement.Activated += (sender, e) => ViewModel.IncreaseCountCommand.Execute(null);

            void viewSelectable(bool isSelection)
            {

                // Insets are set before the model changes, and the table is reloaded at the end so
                // the rows are redrawn with the new selection.
                btnDecrement.AlignmentRectInsets = new NSEdgeInsets(30, 0, 0, 30);
                btnDelete.AlignmentRectInsets = new NSEdgeInsets(30, 0, 0, 30);
                btnIncrement.AlignmentRectInsets = new NSEdgeInsets(30, 0, 0, 30);

                ViewModel.IsSelected = isSelection;


                var skeyFrame = (TableHost as NSView).Frame;
                Frame = new CGRect(Frame.Location, new CGSize(skeyFrame.Width, Frame.Height));
                viewCommand.Frame = new CGRect(Frame.Location, new CGSize(skeyFrame.Width, Frame.Height));

                this.IsSelected = isSelection;

                this.btnIncrement.Hidden = !isSelection;
                this.btnDecrement.Hidden = !isSelection;
                this.btnDelete.Hidden = !isSelection;

                this.TableHost.ReloadData();
            }
        }

    }
}
