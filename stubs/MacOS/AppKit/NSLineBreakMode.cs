// Stand-in for AppKit (macOS host, not available here): line breaking of text fields and paragraphs.
namespace AppKit
{
    public enum NSLineBreakMode
    {
        ByWordWrapping = 0,
        CharWrapping = 1,
        Clipping = 2,
        TruncatingHead = 3,
        TruncatingTail = 4,
        ByTruncatingTail = 4,
        TruncatingMiddle = 5,
    }
}
