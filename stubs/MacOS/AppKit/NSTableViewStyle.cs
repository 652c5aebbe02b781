// Stand-in for AppKit (macOS host, not available here): style of a table view (macOS 11).
namespace AppKit
{
    public enum NSTableViewStyle
    {
        Automatic = 0,
        FullWidth = 1,
        Inset = 2,
        SourceList = 3,
    }
}
