// Stand-in for AppKit (macOS host, not available here): highlight state a collection view reports to its delegate.
namespace AppKit
{
    public enum NSCollectionViewItemHighlightState
    {
        None = 0,
    }
}
