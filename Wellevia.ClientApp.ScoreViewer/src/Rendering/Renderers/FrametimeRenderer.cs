using System.Collections.Generic;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  /// <summary>
  /// Renders frame time
  /// </summary>
  public class FrametimeRenderer : IRenderer<long>
  {
    /// <summary>
    /// Seeded with three zeros so that RemoveFirst never finds an empty list; the list always holds
    /// the three latest times.
    /// </summary>
    private readonly LinkedList<long> _frameTimes = new LinkedList<long>(new long[3]);
    private readonly SKPaint
      _frameTimeTargetPaint,
      _frameTimeChartPaint;

    /// <summary>
    /// Registers the frame time.
    /// Keeps the max of three rendering cycle render times.
    /// </summary>
    /// <param name="timeInMilliseconds">The time in milliseconds.</param>
    public void RegisterFrameTime(long timeInMilliseconds)
    {
      _frameTimes
        .RemoveFirst();
      _frameTimes
        .AddLast(timeInMilliseconds);
    }

    /// <summary>
    /// Renders current frame time
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="timeInMilliseconds">The time in milliseconds.</param>
    public void Render(SKCanvas canvas, long timeInMilliseconds, SkiaRenderingOptions renderingOptions)
    {
      RegisterFrameTime(timeInMilliseconds);
    }
  }
}
