// Stand-in for AppKit (macOS host, not available here): the item of a tab view's selection events.
using System;

namespace AppKit
{
	public class NSTabViewItemEventArgs : EventArgs
	{
		public NSTabViewItemEventArgs(NSTabViewItem tabViewItem) { TabViewItem = tabViewItem; }

		public NSTabViewItem Item => TabViewItem;
		public NSTabViewItem TabViewItem { get; set; }
	}
}
