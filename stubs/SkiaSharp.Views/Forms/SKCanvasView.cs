// Stand-in for SkiaSharp.Views.Forms (not served): a Forms view whose InvalidateSurface raises PaintSurface with a real
// offscreen SKSurface of the view's size, so the drawing code runs headless.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
	public class SKCanvasView : View
	{
		public static readonly BindableProperty IgnorePixelScalingProperty =
			BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false);

		public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

		public bool IgnorePixelScaling
		{
			get => (bool)GetValue(IgnorePixelScalingProperty);
			set => SetValue(IgnorePixelScalingProperty, value);
		}

		/// <summary>The name of the cursor shown over the view (the pointer of the tool in use).</summary>
		public string CursorType { get; set; }

		/// <summary>Pixel size of the last painted surface.</summary>
		public SKSize CanvasSize { get; private set; }

		/// <summary>
		/// Paints now: an offscreen surface of the laid-out size (or the size requests before layout), scaled by the
		/// device's scaling factor unless IgnorePixelScaling. Nothing is painted while the size is empty.
		/// </summary>
		public void InvalidateSurface()
		{
			var width = Width > 0 ? Width : WidthRequest;
			var height = Height > 0 ? Height : HeightRequest;
			if (width <= 0 || height <= 0)
				return;

			var scale = IgnorePixelScaling ? 1.0 : (Device.Info?.ScalingFactor ?? 1.0);
			var info = new SKImageInfo((int)Math.Ceiling(width * scale), (int)Math.Ceiling(height * scale), SKImageInfo.PlatformColorType, SKAlphaType.Premul);
			using (var surface = SKSurface.Create(info))
			{
				if (surface == null)
					return;
				CanvasSize = new SKSize(info.Width, info.Height);
				OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
				surface.Canvas.Flush();
			}
		}

		protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			PaintSurface?.Invoke(this, e);
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			InvalidateSurface();
		}
	}
}
