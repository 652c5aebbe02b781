// Stand-in for MvvmCross's Mac platform (not served): a table delegate that hands the cell views,
// row heights and selection on to the table's MvxTableViewSource.
using System;
using AppKit;
using Foundation;

namespace MvvmCross.Platforms.Mac.Binding.Views
{
    public class MvxTableViewDelegate : NSTableViewDelegate
    {
        public MvxTableViewDelegate()
        {
        }

        public MvxTableViewDelegate(MvxTableViewSource source)
        {
            Source = source;
        }

        public MvxTableViewSource Source { get; set; }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return Source?.GetViewForItem(tableView, tableColumn, row);
        }

        public override nfloat GetRowHeight(NSTableView tableView, nint row)
        {
            return Source?.GetRowHeight(tableView, row) ?? base.GetRowHeight(tableView, row);
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            Source?.SelectionDidChange(notification);
        }

        /// <summary>Handles a selection change of the table (raised by the table or by hand).</summary>
        public virtual void SelectionChanged(object sender, EventArgs e)
        {
            if (Source == null)
                return;
            Source.TableView = Source.TableView ?? sender as NSTableView;
            Source.SelectionDidChange(null);
        }
    }
}
