// Stand-in for AppKit (macOS host, not available here): line breaking of text fields and paragraphs.
namespace AppKit
{
    public enum NSLineBreakMode
    {
        ByWordWrapping = 0,
        CharWrapping = 1,
        TruncatingTail = 4,
        ByTruncatingTail = 4,
    }
}
