// Stand-in for SkiaSharp.Views.Mac (not served): an NSView drawn with Skia. A display request (NeedsDisplay, Display)
// paints at once into a real offscreen SKSurface of the view's bounds through DrawInSurface.
using System;
using AppKit;
using CoreGraphics;

namespace SkiaSharp.Views.Mac
{
	public class SKCanvasView : NSView
	{
		public SKCanvasView()
		{
		}

		public SKCanvasView(IntPtr handle) : base(handle)
		{
		}

		public SKCanvasView(CGRect frame) : base(frame)
		{
		}

		public override bool NeedsDisplay
		{
			get => base.NeedsDisplay;
			set
			{
				base.NeedsDisplay = value;
				if (value)
					Display();
			}
		}

		public override void Display()
		{
			DrawRect(Bounds);
			base.Display();
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			var info = new SKImageInfo((int)Math.Ceiling((double)Bounds.Width), (int)Math.Ceiling((double)Bounds.Height), SKImageInfo.PlatformColorType, SKAlphaType.Premul);
			if (info.Width <= 0 || info.Height <= 0)
				return;
			using (var surface = SKSurface.Create(info))
			{
				if (surface != null)
					DrawInSurface(surface, info);
			}
		}

		/// <summary>Subclasses draw here.</summary>
		public virtual void DrawInSurface(SKSurface surface, SKImageInfo info)
		{
		}
	}
}
