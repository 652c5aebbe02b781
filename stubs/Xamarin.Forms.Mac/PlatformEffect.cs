// Stand-in for Xamarin.Forms.Platform.MacOS (not served): the base of the Mac effects, attached to the renderer's view
// and native control.
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public abstract class PlatformEffect : PlatformEffect<NSView, NSView>
	{
	}
}
