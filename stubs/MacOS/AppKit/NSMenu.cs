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
        public virtual bool AutoEnablesItems { get; set; } = true;
        public virtual NSMenuItem[] Items => _items.ToArray();
        public virtual nint Count => _items.Count;

        public virtual void AddItem(NSMenuItem newItem) => InsertItem(newItem, _items.Count);

        public NSMenuItem AddItem(string title, EventHandler handler)
        {
            var item = new NSMenuItem(title, handler);
            AddItem(item);
            return item;
        }

        public virtual void InsertItem(NSMenuItem newItem, nint index)
        {
            _items.Insert((int)Math.Max(0, Math.Min(index, _items.Count)), newItem);
            newItem.Menu = this;
        }

        public virtual void RemoveItem(NSMenuItem item)
        {
            if (_items.Remove(item))
                item.Menu = null;
        }

        public virtual void RemoveAllItems()
        {
            foreach (var item in _items)
                item.Menu = null;
            _items.Clear();
        }

        public virtual NSMenuItem ItemAt(nint index) => index >= 0 && index < _items.Count ? _items[(int)index] : null;
        public virtual NSMenuItem ItemWithTitle(string title) => _items.Find(i => i.Title == title);
        public virtual NSMenuItem ItemWithTag(nint tag) => _items.Find(i => i.Tag == tag);
        public virtual nint IndexOf(NSMenuItem item) => _items.IndexOf(item);

        public static void PopUpContextMenu(NSMenu menu, NSEvent theEvent, NSView view) { }
        public virtual bool PopUpMenu(NSMenuItem item, CoreGraphics.CGPoint location, NSView view) => false;
    }
}
