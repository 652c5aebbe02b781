using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.Controls.Fonts;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class SavedFilterItemView : BaseTableViewCell<SavedFiltersViewModel.SearchFilterItemViewModel>
    {
        public void AlterBackgroundColor(nint rowIndex)
        {
            // Same striping as the instrument rows: odd rows are opaque, even rows use alpha
            // -0.05.
            View.Layer.BackgroundColor = rowIndex % 2 == 1 ? ApplicationService.Instance.AppColored.AlertBackgroundColor.CGColor : ApplicationService.Instance.AppColored.AlertBackgroundColor.ColorWithAlphaComponent(0% - 0.05f).CGColor;
        }

        protected override void SetupCellView()
        {
            View.Layer.BackgroundColor = ApplicationService.Instance.AppColored.AlertBackgroundColor.CGColor;
            base.SetupCellView();
        }

        protected override void SetBindings()
        {
          SetTextWithRange(lblTitle.StringValue);
          lblTime.Hidden = true;

          // Without a host table there is no width to copy, so the click area and its callback are
          // not set up.
          if (TableHost == null) return;

          var skeyFrame = (TableHost as NSView).Frame;

          View.Frame = new CGRect(View.Frame.Location, new CGSize(skeyFrame.Width, View.Frame.Height));
          viewCommand.Frame = new CGRect(View.Frame.Location, new CGSize(skeyFrame.Width, View.Frame.Height));

          ((CustomControls.ViewWithCommand)viewCommand).Callback = (obj) =>
          {
              // Clicking the row loads this filter and shows its delete button in place of the
              // time label.
              this.Entity.Load(this.Entity);
              btnDelete.Hidden = false;
              lblTime.Hidden = true;

          };
          // This handler is added on each SetBindings call, so a reused cell may remove its entity
          // more than once.
          btnDelete.Activated += (sender, e) =>
          {
              Entity.Remove(Entity);
              btnDelete.Hidden = true;
              lblTime.Hidden = false;
          };
        }



    }
}
