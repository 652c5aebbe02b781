// Stand-in for AppKit (macOS host, not available here): a horizontal layout anchor.
namespace AppKit
{
	public class NSLayoutXAxisAnchor : NSLayoutAnchor<NSLayoutXAxisAnchor>
	{
		internal NSLayoutXAxisAnchor(NSView item, NSLayoutAttribute attribute) : base(item, attribute) { }
	}
}
