// Stand-in for AppKit (macOS host, not available here): the popover delegate protocol; its methods are the implementer's [Export]s.
namespace AppKit
{
	public interface INSPopoverDelegate
	{
	}
}
