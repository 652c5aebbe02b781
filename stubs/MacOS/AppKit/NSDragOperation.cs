// Stand-in for AppKit (macOS host, not available here): what a drop does with what is dragged.
using System;

namespace AppKit
{
    [Flags]
    public enum NSDragOperation : ulong
    {
        None = 0,
        Move = 16,
    }
}
