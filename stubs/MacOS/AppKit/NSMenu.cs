// Stand-in for AppKit (macOS host, not available here): NSMenu, a list of menu items (never shown here).
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public class NSMenu : NSObject
    {
        private readonly List<NSMenuItem> _items = new List<NSMenuItem>();

        public NSMenu() { }
        public NSMenu(string title) { Title = title ?? string.Empty; }
        public NSMenu(IntPtr handle) : base(handle) { }
        protected NSMenu(NSObjectFlag t) : base(t) { }

        public virtual string Title { get; set; } = string.Empty;
        public virtual NSMenuItem[] Items => _items.ToArray();
        public virtual nint Count => _items.Count;

        public virtual nint IndexOf(NSMenuItem item) => _items.IndexOf(item);

        public virtual void AddItem(NSMenuItem newItem)
        {
            _items.Add(newItem);
            newItem.Menu = this;
        }
    }
}
