// Stand-in for AppKit (macOS host, not available here): where a slider draws its tick marks.
namespace AppKit
{
    public enum NSTickMarkPosition
    {
        Below = 0,
        Above = 1,
        Leading = 1,
        Trailing = 0,
    }
}
