// Stand-in for AppKit (macOS host, not available here): a toolbar item holding its view and labels.
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSToolbarItem : NSObject
	{
		public NSToolbarItem() { }
		public NSToolbarItem(string itemIdentifier) { Identifier = itemIdentifier; }

		public virtual string Identifier { get; }
		public virtual string Label { get; set; }
		public virtual string ToolTip { get; set; }
		public virtual NSView View { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
	}
}
