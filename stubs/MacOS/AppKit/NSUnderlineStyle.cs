// Stand-in for AppKit (macOS host, not available here): underline style of attributed text.
namespace AppKit
{
    public enum NSUnderlineStyle
    {
        None = 0,
        Single = 1,
        Double = 9,
    }
}
