// Stand-in for SkiaSharp.Views.Forms (not served): the paint event data of SKGLView (here an offscreen raster surface).
using System;

namespace SkiaSharp.Views.Forms
{
	public class SKPaintGLSurfaceEventArgs : EventArgs
	{
		public SKPaintGLSurfaceEventArgs(SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; }

		public SKImageInfo Info { get; }
	}
}
