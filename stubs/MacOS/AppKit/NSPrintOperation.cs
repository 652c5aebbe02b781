// Stand-in for AppKit (macOS host, not available here): a print run; headless nothing reaches a printer.
using System;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public class NSPrintOperation : NSObject
	{
		public NSPrintInfo PrintInfo { get; set; }

		/// <summary>The document handed to the printer (a PDF document's bytes), as read when the operation was made.</summary>
		public byte[] Document { get; set; }

		/// <summary>The last operation run: what the printer last received.</summary>
		public static NSPrintOperation LastRun { get; private set; }

		/// <summary>Headless the run ends at once: the delegate's method for the selector is called with (operation, success: false, as nothing printed, contextInfo).</summary>
		public void RunOperationModal(NSWindow docWindow, NSObject del, Selector didRunSelector, IntPtr contextInfo)
		{
			LastRun = this;
			var method = del?.FindSelector(didRunSelector.Name);
			method?.Invoke(del, new object[] { this, false, (nint)contextInfo });
		}
	}
}
