// Stand-in for AppKit (macOS host, not available here): whether a drop lands on a row or above it.
namespace AppKit
{
    public enum NSTableViewDropOperation : ulong
    {
        On = 0,
        Above = 1,
    }
}
