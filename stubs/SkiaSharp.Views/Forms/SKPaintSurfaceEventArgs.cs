// Stand-in for SkiaSharp.Views.Forms (not served): the paint event data of SKCanvasView.
using System;

namespace SkiaSharp.Views.Forms
{
	public class SKPaintSurfaceEventArgs : EventArgs
	{
		public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; }

		public SKImageInfo Info { get; }
	}
}
