// Stand-in for AppKit (macOS host, not available here): NSTableViewSource, data source and delegate of a table view in one.
using System;
using Foundation;

namespace AppKit
{
    public class NSTableViewSource : NSObject, INSTableViewDataSource, INSTableViewDelegate
    {
        public NSTableViewSource() { }
        public NSTableViewSource(IntPtr handle) : base(handle) { }
        protected NSTableViewSource(NSObjectFlag t) : base(t) { }

        public virtual nint GetRowCount(NSTableView tableView) => 0;
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
        public virtual NSTableRowView GetRowView(NSTableView tableView, nint row) => null;
        public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
        public virtual void SelectionDidChange(NSNotification notification) { }
        public virtual void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row) { }
        // Dragging rows: the dragged rows go onto the pasteboard, a drop is validated, then accepted.
        public virtual bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard) => false;
        public virtual NSDragOperation ValidateDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => NSDragOperation.None;
        public virtual bool AcceptDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation) => false;
    }
}
