// Stand-in for AppKit (macOS host, not available here): NSTableViewDataSource, the rows a table view shows.
using System;
using Foundation;

namespace AppKit
{
    public class NSTableViewDataSource : NSObject, INSTableViewDataSource
    {
        public NSTableViewDataSource() { }
        public NSTableViewDataSource(IntPtr handle) : base(handle) { }
        protected NSTableViewDataSource(NSObjectFlag t) : base(t) { }

        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }
}
