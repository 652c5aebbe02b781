// Stand-in for AppKit (macOS host, not available here): text alignment of controls and paragraphs.
namespace AppKit
{
    public enum NSTextAlignment
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Justified = 3,
        Natural = 4,
    }
}
