// Stand-in for AppKit (macOS host, not available here): NSMenuItem, an entry of a menu.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSMenuItem : NSObject
    {
        public NSMenuItem() { }
        public NSMenuItem(string title) { Title = title ?? string.Empty; }
        public NSMenuItem(string title, EventHandler handler) : this(title)
        {
            if (handler != null)
                Activated += handler;
        }
        public NSMenuItem(string title, Selector selectorAction, string charCode) : this(title)
        {
            Action = selectorAction;
            KeyEquivalent = charCode ?? string.Empty;
        }
        public NSMenuItem(IntPtr handle) : base(handle) { }
        protected NSMenuItem(NSObjectFlag t) : base(t) { }

        /// <summary>
        /// Nothing raises this event here, while with the real AppKit it fires when the user
        /// chooses the item.
        /// </summary>
        public event EventHandler Activated;

        public virtual string Title { get; set; } = string.Empty;
        public virtual NSImage Image { get; set; }
        public virtual NSCellStateValue State { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Hidden { get; set; }
        public virtual nint Tag { get; set; }
        public virtual string KeyEquivalent { get; set; } = string.Empty;
        public virtual Selector Action { get; set; }
        public virtual NSObject Target { get; set; }
        public virtual NSMenu Menu { get; set; }
    }
}
