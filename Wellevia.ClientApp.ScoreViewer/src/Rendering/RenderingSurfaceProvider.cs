namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using System;
  using KdaViewer.Models;
  using SkiaSharp;
  using SkiaSharp.Views.Forms;

  /// <summary>
  /// Provides access to various SKSurfaces used to render the score.
  /// </summary>
  public class RenderingSurfaceProvider : IRenderingSurfaceProvider
  {
    private readonly SKCanvasView _canvasView;

    /// <summary>
    /// The score is rendered onto the canvas view: each paint of the view asks for a frame.
    /// </summary>
    public RenderingSurfaceProvider(SKCanvasView canvasView)
    {
      _canvasView = canvasView;
      _canvasView.PaintSurface += (sender, e) =>
      {
        _isPainting = true;
        try
        {
          OnPaintRequested?.Invoke(this, new SKPaintGLSurfaceEventArgs(e.Surface, e.Info));
        }
        finally
        {
          _isPainting = false;
        }
      };
      _canvasView.SizeChanged += (sender, e) => OnSurfaceSizeChanged?.Invoke(this, CanvasSize);
    }

    public event EventHandler<SKPaintGLSurfaceEventArgs> OnPaintRequested;

    public event EventHandler<SKSize> OnSurfaceSizeChanged;

    /// <summary>
    /// A canvas view paints only when asked, so there is no loop to keep.
    /// </summary>
    public bool HasRenderLoop { get; set; }

    public SKSize CanvasSize => _canvasView.CanvasSize;

    private bool _isPainting;

    /// <summary>
    /// A frame asked for while one is being painted follows once that one is done.
    /// </summary>
    public void RequestRendering()
    {
      if (_isPainting)
      {
        Xamarin.Forms.Device.BeginInvokeOnMainThread(_canvasView.InvalidateSurface);
        return;
      }
      _canvasView.InvalidateSurface();
    }
  }
}
