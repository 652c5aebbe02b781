// Stand-in for AppKit (macOS host, not available here): NSComboBox, a text field with a drop-down list.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSComboBox : NSTextField
    {
        public NSComboBox() { }
        public NSComboBox(CGRect frameRect) : base(frameRect) { }
        public NSComboBox(IntPtr handle) : base(handle) { }
        public NSComboBox(NSCoder coder) : base(coder) { }
        protected NSComboBox(NSObjectFlag t) : base(t) { }

        protected override NSCell CreateCell() => new NSTextFieldCell();

        private readonly System.Collections.Generic.List<NSObject> _items = new System.Collections.Generic.List<NSObject>();

        public event EventHandler SelectionChanged;

        public virtual nint Count => _items.Count;
        /// <summary>
        /// Stays -1 here because nothing selects an item or raises SelectionChanged; in AppKit the
        /// user's pick sets it.
        /// </summary>
        public virtual nint SelectedIndex { get; private set; } = -1;
        public virtual NSObject[] Values => _items.ToArray();

        public virtual void Add(NSObject @object) => _items.Add(@object);
        public virtual void Add(NSObject[] items) => _items.AddRange(items);
        public virtual void RemoveAll() { _items.Clear(); SelectedIndex = -1; }
    }
}
