/*
 * Drives redraws of a SkiaSharp GL view. A one-shot request marks the view for redraw once. The
 * continuous loop uses a Core Video display link whose callback marks the view dirty at most about
 * every 16 ms, always on the main thread.
 */
using System.Diagnostics;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using SkiaSharp.Views.Forms;
using SkiaSharp.Views.Mac;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class GPUCanvasViewRenderer : SKGLViewRendererBase<GPUCanvasView, SkiaSharp.Views.Mac.SKGLView>
	{
		CoreVideo.CVDisplayLink displayLink;
		Stopwatch _frameWatch;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				displayLink?.Stop();
			}

			base.Dispose(disposing);
		}

		protected override void SetupRenderLoop(bool oneShot)
		{
			if (oneShot)
			{
				var nativeView = Control;
				nativeView?.InvokeOnMainThread(() => nativeView.NeedsDisplay = true);
				return;
			}

			_frameWatch = Stopwatch.StartNew();

			displayLink = new CoreVideo.CVDisplayLink();
			displayLink.SetOutputCallback((
													   CoreVideo.CVDisplayLink displayLink,
													   ref CoreVideo.CVTimeStamp inNow,
													   ref CoreVideo.CVTimeStamp inOutputTime,
													   CoreVideo.CVOptionFlags flagsIn,
													   ref CoreVideo.CVOptionFlags flagsOut) =>
												   {
													   // The watch is paused during the check and resumed
													   // when too little time has passed, so elapsed time
													   // adds up across callbacks: callbacks at 10 ms and
													   // 20 ms redraw only on the second, which restarts
													   // the watch from zero.
													   _frameWatch.Stop();
													   if (_frameWatch.ElapsedMilliseconds >= 16)
													   {
														   _frameWatch.Restart();
														   var nativeView = Control;
														   nativeView?.InvokeOnMainThread(() => nativeView.NeedsDisplay = true);
													   }
													   else
													   {
														   _frameWatch.Start();
													   }

													   return CoreVideo.CVReturn.Success;
												   });
			displayLink.Start();
		}
	}
}
