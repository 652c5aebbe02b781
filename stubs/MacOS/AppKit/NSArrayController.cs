// Stand-in for AppKit (macOS host, not available here): a controller over an array of objects (nib binding); keeps its content.
using Foundation;

namespace AppKit
{
	public class NSArrayController : NSObject
	{
		public virtual NSObject Content { get; set; }
	}
}
