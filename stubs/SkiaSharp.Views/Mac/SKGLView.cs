// Stand-in for SkiaSharp.Views.Mac (not served): the native view of a Forms SKGLView; the Forms view paints itself
// offscreen, so this view holds no GL context.
using AppKit;

namespace SkiaSharp.Views.Mac
{
	public class SKGLView : NSView
	{
	}
}
