// Stand-in for SkiaSharp.Views.Forms (not served): the Mac renderer of the Forms SKCanvasView, holding a native
// SkiaSharp.Views.Mac.SKCanvasView (the Forms view paints itself offscreen).
using Xamarin.Forms.Platform.MacOS;

namespace SkiaSharp.Views.Forms
{
	public class SKCanvasViewRenderer : ViewRenderer<SKCanvasView, SkiaSharp.Views.Mac.SKCanvasView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<SKCanvasView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && Control == null)
				SetNativeControl(new SkiaSharp.Views.Mac.SKCanvasView());
		}
	}
}
