/*
 * Connects each part cell in a parts table to its surroundings. A resize report adjusts a height
 * constraint on the parent table, and a cell selection selects that row and then runs the part's
 * SelectCommand.
 */
using System;

using AppKit;

using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Navigator;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources
{
    #region using declarations

    using CoreGraphics;

    using MvvmCross;
    using MvvmCross.ViewModels;

    using Wellevia.ClientApp.Core.Services;
    using Wellevia.ClientApp.Mac.TableSources.Cells;

    #endregion

    public class WorktitlePartsSource : PartsSource
    {
        public NSLayoutConstraint ParentTableHeight { set; private get; }

        protected override void OnPartCellCreated(PartCell cell)
        {
            // PartsSource calls this once per cell, so the += handlers are never added twice; they
            // run in the order added, row selection before the command.
            cell.OnCellResized = sizeDifference => AdjustParentTableSize(sizeDifference);
            cell.OnCellSelection += index => TableView.SelectRow(index, false);
            cell.OnCellSelection += index => (cell.DataContext as PartViewModel)?.SelectCommand?.Execute(null);
        }

        /// <summary>
        /// If the constraint has drifted from the table's frame height, it is only resynced;
        /// otherwise it grows by differences above 10. Example: with height 300 and constant 300, a
        /// difference of 24 gives 324, while 8 changes nothing.
        /// </summary>
        private void AdjustParentTableSize(nfloat sizeDifference)
        {
            var currentTableHeight = TableView.Frame.Height;

            if (ParentTableHeight.Constant != currentTableHeight)
            {
                ParentTableHeight.Constant = currentTableHeight;
            }
            else if (sizeDifference > 10)
            {
                ParentTableHeight.Constant += sizeDifference;
                TableView.NeedsLayout = true;
            }
        }
    }
}
