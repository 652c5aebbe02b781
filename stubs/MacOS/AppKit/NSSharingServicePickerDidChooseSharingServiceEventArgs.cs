// Stand-in for AppKit (macOS host, not available here): the event data of a sharing service being chosen.
using System;
using Foundation;

namespace AppKit
{
	public class NSSharingServicePickerDidChooseSharingServiceEventArgs : EventArgs
	{
		public NSSharingServicePickerDidChooseSharingServiceEventArgs(NSObject service) { Service = service; }

		public NSObject Service { get; }
	}
}
