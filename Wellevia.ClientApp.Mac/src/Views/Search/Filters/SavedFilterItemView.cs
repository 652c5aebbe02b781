/*
 * Table cell for one saved search filter: it shows the filter name, hides the time label and
 * stretches itself and its command view to the table's width. A click selects the filter, and the
 * delete button deletes it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class SavedFilterItemView : BaseTableViewCell<SavedFiltersViewModel.SearchFilterItemViewModel>
    {
        public void AlterBackgroundColor(nint rowIndex)
        {
            Layer.BackgroundColor = rowIndex % 2 == 1 ? Colors.GrayBackground.CGColor : Colors.GrayBackground.ColorWithAlphaComponent(0% - 0.05f).CGColor;
        }

        protected override void SetupCellView()
        {
            Layer.BackgroundColor = Colors.GrayBackground.CGColor;
            base.SetupCellView();
        }

        protected override void SetBindings()
        {
          lblTitle.StringValue = ViewModel?.Name ?? string.Empty;
          lblTime.Hidden = true;

          // Without a table there is no width to match, so the click and delete handlers are not
          // wired either.
          if (TableHost == null) return;

          var skeyFrame = (TableHost as NSView).Frame;

          Frame = new CGRect(Frame.Location, new CGSize(skeyFrame.Width, Frame.Height));
          viewCommand.Frame = new CGRect(Frame.Location, new CGSize(skeyFrame.Width, Frame.Height));

          ((CustomControls.ViewWithCommand)viewCommand).Callback = (obj) =>
          {
              // Selecting shows the delete button; deleting hides it again and shows the time
              // label.
              ViewModel.SelectCommand.Execute(null);
              btnDelete.Hidden = false;
              lblTime.Hidden = true;

          };
          // SetBindings runs once a cell (BaseTableViewCell), so the handler is added once.
          btnDelete.Activated += (sender, e) =>
          {
              ViewModel.DeleteCommand.Execute(null);
              btnDelete.Hidden = true;
              lblTime.Hidden = false;
          };
        }



    }
}
