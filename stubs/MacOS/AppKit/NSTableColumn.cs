// Stand-in for AppKit (macOS host, not available here): NSTableColumn, a column of a table view.
using System;
using Foundation;

namespace AppKit
{
    public class NSTableColumn : NSObject
    {
        public NSTableColumn() { }
        public NSTableColumn(string identifier) { Identifier = identifier; }
        public NSTableColumn(IntPtr handle) : base(handle) { }
        public NSTableColumn(NSCoder coder) : base(coder) { }
        protected NSTableColumn(NSObjectFlag t) : base(t) { }

        public virtual string Identifier { get; set; }
        public virtual string Title { get; set; } = string.Empty;
        public virtual nfloat Width { get; set; } = 100;
        public virtual bool Hidden { get; set; }
        public virtual bool Editable { get; set; }
        public virtual NSTableView TableView { get; set; }
    }
}
