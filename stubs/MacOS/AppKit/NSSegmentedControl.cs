// Stand-in for AppKit (macOS host, not available here): NSSegmentedControl, a row of segment buttons.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSSegmentedControl : NSControl
    {
        public NSSegmentedControl() { }
        public NSSegmentedControl(CGRect frameRect) : base(frameRect) { }
        public NSSegmentedControl(IntPtr handle) : base(handle) { }
        public NSSegmentedControl(NSCoder coder) : base(coder) { }
        protected NSSegmentedControl(NSObjectFlag t) : base(t) { }

        private readonly System.Collections.Generic.Dictionary<nint, NSImage> _images = new System.Collections.Generic.Dictionary<nint, NSImage>();
        private readonly System.Collections.Generic.Dictionary<nint, bool> _enabled = new System.Collections.Generic.Dictionary<nint, bool>();

        public virtual nint SelectedSegment { get; set; } = -1;

        public virtual void SetImage(NSImage image, nint forSegment) => _images[forSegment] = image;
        public virtual void SetEnabled(bool enabled, nint segment) => _enabled[segment] = enabled;
        public virtual bool IsEnabled(nint forSegment) => !_enabled.TryGetValue(forSegment, out var e) || e;
    }
}
