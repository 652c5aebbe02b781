// Stand-in for AppKit (macOS host, not available here): what a drag carries to its destination.
using Foundation;

namespace AppKit
{
    public class NSDraggingInfo : NSObject
    {
        public NSDraggingInfo(NSPasteboard draggingPasteboard)
        {
            DraggingPasteboard = draggingPasteboard;
        }

        public virtual NSPasteboard DraggingPasteboard { get; }
    }
}
