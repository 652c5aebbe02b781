using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.Controls.Fonts;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class InstrumentCell : BaseTableViewCell<InstrumentFilterItem>
    {
        public void AlterBackgroundColor(nint rowIndex)
        {
            // Odd rows get the full alert background colour; even rows get the same colour with
            // alpha set to -0.05 (0% - 0.05f is 0 - 0.05).
            View.Layer.BackgroundColor = rowIndex % 2 == 1 ? ApplicationService.Instance.AppColored.AlertBackgroundColor.CGColor : ApplicationService.Instance.AppColored.AlertBackgroundColor.ColorWithAlphaComponent(0% - 0.05f).CGColor;
        }

        /// <summary>
        /// Setter only; true shows the count controls and the current count, false hides them and
        /// clears the count text.
        /// </summary>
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
                    this.lblCount.StringValue = Entity.AppliedFilter.ToString();
                }
                else
                {
                    // Only the deselect branch checks for a null Entity; selecting while Entity is
                    // null throws at the count text below.
                    if (Entity == null) return;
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
            View.Layer.BackgroundColor = ApplicationService.Instance.AppColored.AlertBackgroundColor.CGColor;
            this.btnDecrement.Image = ApplicationService.Instance.AppImages.ImageMinus;
            this.btnDelete.Image = ApplicationService.Instance.AppImages.ImageDegree;
            this.btnIncrement.Image = ApplicationService.Instance.AppImages.ImagePlus;
            base.SetupCellView();

            this.boxBtnAdd.Layer.Hidden = true;

            if (Entity == null) return;
            
            // With no applied filters there is nothing to remove, so decrement starts disabled.
            if(Entity.AppliedFilters.Count == 0)
                this.btnDecrement.Enabled = false;
        }

        protected override void SetBindings()
        {
            // Every handler below reads Entity, so nothing is wired while it is null.
            if (Entity == null) return;

            SetTextWithRange(lbl.StringValue);
            
            // Each call to SetBindings adds another handler; a reused cell runs all of them on
            // every change.
            Entity.PropertyChanged += (AppliedFilters, args) => 
            {
                if (args.PropertyName != nameof(Entity.AppliedFilters)) return;
                this.btnDecrement.Enabled = this.Entity.AppliedFilters.Count > 0;
                this.lblCount.StringValue = Entity.AppliedFilter.ToString();
                var isSelection = true;
                // A row stays in selection mode only while it is neither marked selected nor has
                // any filter applied.
                if(Entity.Selected == true ||  Entity.AppliedFilter > 0) isSelection = false;

                // The two branches set the same flag in a different order: here viewSelectable
                // runs first and IsSelected = false comes last, so the controls end hidden.
                if (!this.isEnabled)
                {
                    btnDecrement.AlignmentRectInsets = new NSEdgeInsets(0, 0, 0, 0);
                    btnDelete.AlignmentRectInsets = new NSEdgeInsets(0, 0, 0, 0);
                    btnIncrement.AlignmentRectInsets = new NSEdgeInsets(0, 0, 0, 0);
                    // Stretches the cell and its click area to the table's full width so that a
                    // click anywhere on the row is caught.
                    var skeyFrame = (TableHost as NSView).Frame;

                    View.Frame = new CGRect(View.Frame.Location, new CGSize(skeyFrame.Width, View.Frame.Height));
                    viewCommand.Frame = new CGRect(View.Frame.Location, new CGSize(skeyFrame.Width, View.Frame.Height));
                    ((CustomControls.ViewWithCommand)viewCommand).Callback = (obj) =>
                    {

                        viewSelectable(isSelection);
                        this.IsSelected = false;
                    };
                }
                else
                {
                    ((CustomControls.ViewWithCommand)viewCommand).Callback = (obj) =>
                    {
                        IsSelected = false;
                        viewSelectable(isSelection);

                    };
                }
                // A selected entity always shows its count controls; otherwise it follows
                // isSelection.
                this.IsSelected = Entity.Selected == true ? true : isSelection;
                AlterBackgroundColor(Entity.Index);
            };

            btnDecrement.Activated += (sender, e) => 
            {
                // Decrement removes the last applied filter; with none there is no-op.
                var lastItem = Entity.AppliedFilters.LastOrDefault();
                if(lastItem != null) Entity.AppliedFilters.Remove(lastItem);
            };
            
            btnDelete.Activated += (sender, e) => 
            {
                this.Entity.Clear();
            };
            
            // Increment adds a null entry, so the count changes while the list holds no real
            // filter.
            btnIncrement.Activated += (sender, e) => Entity.AppliedFilters.Add(null);
            
            Entity.AppliedFilters.CollectionChanged += (sender, e) =>
            {
                // Keeps the count label current for list changes that raise no AppliedFilters
                // property change.
                this.lblCount.StringValue = Entity.AppliedFilter.ToString();
            };

            void viewSelectable(bool isSelection)
            {

                // The insets of 30 on top and right shift where the buttons are aligned while the
                // row is in selection mode.
                btnDecrement.AlignmentRectInsets = new NSEdgeInsets(30, 0, 0, 30);
                btnDelete.AlignmentRectInsets = new NSEdgeInsets(30, 0, 0, 30);
                btnIncrement.AlignmentRectInsets = new NSEdgeInsets(30, 0, 0, 30);

                Entity.Selected = isSelection;


                var skeyFrame = (TableHost as NSView).Frame;
                View.Frame = new CGRect(View.Frame.Location, new CGSize(skeyFrame.Width, View.Frame.Height));
                viewCommand.Frame = new CGRect(View.Frame.Location, new CGSize(skeyFrame.Width, View.Frame.Height));

                this.IsSelected = isSelection;

                this.btnIncrement.Hidden = !isSelection;
                this.btnDecrement.Hidden = !isSelection;
                this.btnDelete.Hidden = !isSelection;

                // The whole table reloads because the selection state of this row changes its
                // layout.
                this.TableHost.ReloadData();
            }
        }

    }
}
