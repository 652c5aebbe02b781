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
	}
}
