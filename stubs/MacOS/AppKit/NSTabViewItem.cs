// Stand-in for AppKit (macOS host, not available here): a tab of a tab view, with its identifier, label and view.
using System;
using Foundation;

namespace AppKit
{
	public class NSTabViewItem : NSObject
	{
		private NSView _view;

		public NSTabViewItem() { }
		public NSTabViewItem(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public NSTabViewItem(NSCoder coder) : this() { }
		public NSTabViewItem(NSObject identifier) : this() { Identifier = identifier; }

		public virtual NSObject Identifier { get; set; }
		public virtual string Label { get; set; } = string.Empty;
		public virtual string ToolTip { get; set; }
		public virtual NSImage Image { get; set; }
		public virtual NSColor Color { get; set; }
		public NSTabView TabView { get; internal set; }
		public virtual NSViewController ViewController { get; set; }

		/// <summary>The tab's view: its own, else its view controller's.</summary>
		public virtual NSView View {
			get => _view ?? ViewController?.View;
			set => _view = value;
		}
	}
}
