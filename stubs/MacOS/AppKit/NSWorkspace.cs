// Stand-in for AppKit (macOS host, not available here): headless, opening a URL only records it (no browser is started).
using System;
using Foundation;

namespace AppKit
{
	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

		/// <summary>The URLs opened so far, in order.</summary>
		public System.Collections.Generic.List<string> OpenedUrls { get; } = new System.Collections.Generic.List<string>();

		/// <summary>Records and logs an absolute URL; false for none or a relative one.</summary>
		public virtual bool OpenUrl(NSUrl url)
		{
			if (url == null || !Uri.TryCreate(url.AbsoluteString, UriKind.Absolute, out _))
				return false;
			Console.WriteLine($"[NSWorkspace] open {url.AbsoluteString}");
			lock (OpenedUrls)
				OpenedUrls.Add(url.AbsoluteString);
			return true;
		}
	}
}
