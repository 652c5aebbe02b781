// Stand-in for SkiaSharp.Views.Forms (not served): the GPU canvas view; here InvalidateSurface paints into a real
// offscreen raster SKSurface of the view's size, and HasRenderLoop repaints about 60 times a second through
// Device.StartTimer while the view has a size.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
	public class SKGLView : View
	{
		public static readonly BindableProperty HasRenderLoopProperty =
			BindableProperty.Create(nameof(HasRenderLoop), typeof(bool), typeof(SKGLView), false,
				propertyChanged: (bindable, oldValue, newValue) => ((SKGLView)bindable).StartRenderLoop());

		private bool _renderLoopRunning;
		private SKSurface _surface;
		private SKImageInfo _surfaceInfo;
		private readonly object _surfaceLock = new object();

		public event EventHandler<SKPaintGLSurfaceEventArgs> PaintSurface;

		public bool HasRenderLoop
		{
			get => (bool)GetValue(HasRenderLoopProperty);
			set => SetValue(HasRenderLoopProperty, value);
		}

		/// <summary>Pixel size of the last painted surface.</summary>
		public SKSize CanvasSize { get; private set; }

		public void InvalidateSurface()
		{
			var width = Width > 0 ? Width : WidthRequest;
			var height = Height > 0 ? Height : HeightRequest;
			if (width <= 0 || height <= 0)
				return;

			var scale = Device.Info?.ScalingFactor ?? 1.0;
			var info = new SKImageInfo((int)Math.Ceiling(width * scale), (int)Math.Ceiling(height * scale), SKImageInfo.PlatformColorType, SKAlphaType.Premul);
			// The surface is kept while the size stays the same, as a GL view keeps its render target; one paint at a
			// time uses it.
			lock (_surfaceLock)
			{
				PaintKeptSurface(info);
			}
		}

		private void PaintKeptSurface(SKImageInfo info)
		{
			if (_surface == null || _surfaceInfo.Width != info.Width || _surfaceInfo.Height != info.Height)
			{
				_surface?.Dispose();
				_surface = SKSurface.Create(info);
				_surfaceInfo = info;
			}
			if (_surface == null)
				return;
			CanvasSize = new SKSize(info.Width, info.Height);
			OnPaintSurface(new SKPaintGLSurfaceEventArgs(_surface, info));
			_surface.Canvas.Flush();
		}

		protected virtual void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
		{
			PaintSurface?.Invoke(this, e);
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			InvalidateSurface();
			StartRenderLoop();
		}

		/// <summary>
		/// The loop starts once the view has been laid out (so the Forms platform is up) and stops when HasRenderLoop
		/// is turned off.
		/// </summary>
		private void StartRenderLoop()
		{
			if (!HasRenderLoop || _renderLoopRunning || Width <= 0 || Height <= 0)
				return;

			_renderLoopRunning = true;
			Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
			{
				if (!HasRenderLoop)
				{
					_renderLoopRunning = false;
					return false;
				}
				InvalidateSurface();
				return true;
			});
		}
	}
}
