// Stand-in for AppKit (macOS host, not available here): a print run; headless nothing reaches a printer.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPrintOperation : NSObject
	{
		public NSPrintInfo PrintInfo { get; set; }

		/// <summary>Headless the run ends at once: the delegate's method for the selector is called with (operation, success: false, as nothing printed, contextInfo).</summary>
		public void RunOperationModal(NSWindow docWindow, NSObject del, Selector didRunSelector, IntPtr contextInfo)
		{
			var method = del?.FindSelector(didRunSelector.Name);
			method?.Invoke(del, new object[] { this, false, (nint)contextInfo });
		}
	}
}
