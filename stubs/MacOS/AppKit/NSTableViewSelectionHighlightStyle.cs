// Stand-in for AppKit (macOS host, not available here): selection highlight of a table view.
namespace AppKit
{
    public enum NSTableViewSelectionHighlightStyle
    {
        None = -1,
        Regular = 0,
        SourceList = 1,
    }
}
