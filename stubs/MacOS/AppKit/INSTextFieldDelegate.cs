// Stand-in for AppKit (macOS host, not available here): the text field delegate protocol.
namespace AppKit
{
    public interface INSTextFieldDelegate
    {
    }
}
