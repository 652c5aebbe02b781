// Stand-in for AppKit (macOS host, not available here): row insert/remove animation of a table view.
namespace AppKit
{
    [System.Flags]
    public enum NSTableViewAnimation
    {
        None = 0,
    }
}
