// Stand-in for AppKit (macOS host, not available here): the table data source protocol.
namespace AppKit
{
    public interface INSTableViewDataSource
    {
    }
}
