// Stand-in for AppKit (macOS host, not available here): what a drop does with what is dragged.
using System;

namespace AppKit
{
    [Flags]
    public enum NSDragOperation : ulong
    {
        None = 0,
        Copy = 1,
        Link = 2,
        Generic = 4,
        Private = 8,
        Move = 16,
        Delete = 32,
    }
}
