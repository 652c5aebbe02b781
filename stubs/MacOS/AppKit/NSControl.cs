// Stand-in for AppKit (macOS host, not available here): NSControl, a view with a value, a cell and a target/action.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSControl : NSView
    {
        private NSCell _cell;

        public NSControl() { }
        public NSControl(CGRect frameRect) : base(frameRect) { }
        public NSControl(IntPtr handle) : base(handle) { }
        public NSControl(NSCoder coder) : base(coder) { }
        protected NSControl(NSObjectFlag t) : base(t) { }

        public event EventHandler Activated;

        /// <summary>No field editor edits a control here.</summary>
        public virtual NSText CurrentEditor => null;
        public virtual NSCell Cell { get => _cell ??= CreateCell(); set => _cell = value; }
        protected virtual NSCell CreateCell() => new NSCell();

        public virtual string StringValue { get => Cell.StringValue; set => Cell.StringValue = value; }
        /// <summary>Kept in the cell, as AppKit does: it does not go through an override of StringValue.</summary>
        public virtual NSAttributedString AttributedStringValue { get => Cell.AttributedStringValue; set => Cell.AttributedStringValue = value; }
        public virtual int IntValue { get => int.TryParse(StringValue, out var v) ? v : (int) DoubleValue; set => StringValue = value.ToString(); }
        public virtual float FloatValue { get => (float) DoubleValue; set => DoubleValue = value; }
        public virtual double DoubleValue
        {
            get => double.TryParse(StringValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 0;
            set => StringValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        public virtual bool Enabled { get => Cell.Enabled; set => Cell.Enabled = value; }
        public virtual NSTextAlignment Alignment { get => Cell.Alignment; set => Cell.Alignment = value; }
        public virtual NSFont Font { get => Cell.Font; set => Cell.Font = value; }
        public virtual NSLineBreakMode LineBreakMode { get => Cell.LineBreakMode; set => Cell.LineBreakMode = value; }
        public virtual NSControlSize ControlSize { get; set; }
        public virtual bool UsesSingleLineMode { get; set; }
        public virtual Selector Action { get; set; }
        public virtual NSObject Target { get; set; }

        public virtual void SizeToFit() { }
        public virtual void PerformClick(NSObject sender) => OnActivated();

        /// <summary>Raises Activated, as a user action on the control would.</summary>
        protected void OnActivated() => Activated?.Invoke(this, EventArgs.Empty);
    }
}
