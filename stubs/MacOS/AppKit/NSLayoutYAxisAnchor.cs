// Stand-in for AppKit (macOS host, not available here): a vertical layout anchor.
namespace AppKit
{
	public class NSLayoutYAxisAnchor : NSLayoutAnchor<NSLayoutYAxisAnchor>
	{
		internal NSLayoutYAxisAnchor(NSView item, NSLayoutAttribute attribute) : base(item, attribute) { }
	}
}
