// Stand-in for AppKit (macOS host, not available here): look of a button's bezel.
namespace AppKit
{
    public enum NSBezelStyle
    {
        Rounded = 1,
        Circular = 7,
        Inline = 15,
    }
}
