/*
 * Canvas renderer whose base dispose always runs through InvokeOnMainThread, whatever thread calls
 * Dispose.
 */
using SkiaSharp.Views.Forms;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class MacSKCanvasViewRenderer : SKCanvasViewRenderer
	{
		protected override void Dispose(bool disposing)
		{
			InvokeOnMainThread(() =>
							   {
								   base.Dispose(disposing);
							   });
		}
	}
}
