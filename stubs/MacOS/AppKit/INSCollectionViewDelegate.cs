// Stand-in for AppKit (macOS host, not available here): the collection view delegate protocol.
namespace AppKit
{
    public interface INSCollectionViewDelegate
    {
    }
}
