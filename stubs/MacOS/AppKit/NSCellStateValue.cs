// Stand-in for AppKit (macOS host, not available here): on/off/mixed state of buttons and cells.
namespace AppKit
{
    public enum NSCellStateValue
    {
        Mixed = -1,
        Off = 0,
        On = 1,
    }
}
