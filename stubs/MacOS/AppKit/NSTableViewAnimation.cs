// Stand-in for AppKit (macOS host, not available here): row insert/remove animation of a table view.
namespace AppKit
{
    [System.Flags]
    public enum NSTableViewAnimation
    {
        None = 0,
        Fade = 1,
        Gap = 2,
        SlideUp = 0x10,
        SlideDown = 0x20,
        SlideLeft = 0x30,
        SlideRight = 0x40,
    }
}
