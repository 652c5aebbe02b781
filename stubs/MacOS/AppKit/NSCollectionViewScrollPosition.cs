// Stand-in for AppKit (macOS host, not available here): where ScrollToItems puts the items.
namespace AppKit
{
    [System.Flags]
    public enum NSCollectionViewScrollPosition
    {
        None = 0,
        Top = 1 << 0,
        CenteredVertically = 1 << 1,
        Bottom = 1 << 2,
        NearestHorizontalEdge = 1 << 9,
        Left = 1 << 3,
        CenteredHorizontally = 1 << 4,
        Right = 1 << 5,
        LeadingEdge = 1 << 6,
        TrailingEdge = 1 << 7,
        NearestVerticalEdge = 1 << 8,
    }
}
