// Stand-in for AppKit (macOS host, not available here): the table delegate protocol.
namespace AppKit
{
    public interface INSTableViewDelegate
    {
    }
}
