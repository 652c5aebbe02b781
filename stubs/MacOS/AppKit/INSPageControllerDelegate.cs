// Stand-in for AppKit (macOS host, not available here): the page controller delegate protocol; all its methods are optional, so the NSPageController stand-in finds them by name.
namespace AppKit
{
	public interface INSPageControllerDelegate
	{
	}
}
