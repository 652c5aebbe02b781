// Stand-in for AppKit (macOS host, not available here): the share menu; headless nobody picks a service, so showing it only records the items shown.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSSharingServicePicker : NSObject
	{
		public NSSharingServicePicker(NSObject[] items) { Items = items ?? new NSObject[0]; }

		public NSObject[] Items { get; }
		public bool IsShown { get; private set; }

		/// <summary>The picker shown last, with the items it offered.</summary>
		public static NSSharingServicePicker LastShown { get; private set; }

		public event EventHandler<NSSharingServicePickerDidChooseSharingServiceEventArgs> DidChooseSharingService;

		public virtual void ShowRelativeToRect(CGRect rect, NSView view, NSRectEdge preferredEdge)
		{
			IsShown = true;
			LastShown = this;
			Console.WriteLine($"[NSSharingServicePicker] {Items.Length} item(s) offered; no service chosen (no user)");
		}
	}
}
