// Stand-in for AppKit (macOS host, not available here): where ScrollToItems puts the items.
namespace AppKit
{
    [System.Flags]
    public enum NSCollectionViewScrollPosition
    {
        None = 0,
        Top = 1 << 0,
        Bottom = 1 << 2,
        Left = 1 << 3,
        CenteredHorizontally = 1 << 4,
        Right = 1 << 5,
    }
}
