// Stand-in for AppKit (macOS host, not available here): NSTableViewDelegate, the views and selection of a table view.
using System;
using Foundation;

namespace AppKit
{
    public class NSTableViewDelegate : NSObject, INSTableViewDelegate
    {
        public NSTableViewDelegate() { }
        public NSTableViewDelegate(IntPtr handle) : base(handle) { }
        protected NSTableViewDelegate(NSObjectFlag t) : base(t) { }

        /// <summary>
        /// Each base method here returns a default, while Xamarin.Mac's base delegate methods throw
        /// when called.
        /// </summary>
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
        public virtual NSTableRowView GetRowView(NSTableView tableView, nint row) => null;
        public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
        public virtual void SelectionDidChange(NSNotification notification) { }
        public virtual void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row) { }
    }
}
