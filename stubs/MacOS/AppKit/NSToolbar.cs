// Stand-in for AppKit (macOS host, not available here): a window's toolbar, holding its items.
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public class NSToolbar : NSObject
	{
		private readonly List<NSToolbarItem> _items = new List<NSToolbarItem>();

		public NSToolbar() { }
		public NSToolbar(string identifier) { Identifier = identifier; }

		public virtual string Identifier { get; }
		public virtual bool Visible { get; set; } = true;
		public virtual NSToolbarItem[] Items => _items.ToArray();
		public virtual void InsertItem(NSToolbarItem item, nint index) { _items.Insert((int)index, item); }
		public virtual void RemoveItem(nint index) { _items.RemoveAt((int)index); }
	}
}
