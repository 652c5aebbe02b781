namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System;
  using SkiaSharp;

  /// <summary>
  /// Renders the frame per second info
  /// Measured by the ViewModel
  /// </summary>
  /// <inheritdoc cref="Wellevia.ClientApp.ScoreViewer.Rendering.Renderers.IRenderer{System.Boolean}" />
  public class FPSRenderer : IRenderer<bool>
  {
    private readonly SKPaint
      _fpsPaint = new SKPaint();

    private float _frames, _avgFps;
    private DateTime _lastFpsResetTime;

    /// <summary>
    /// Renders the FPS of the 
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    /// <param name="hasRenderingLoop">if set to <c>true</c> [has rendering loop].</param>
    public void Render(SKCanvas canvas, bool hasRenderingLoop, SkiaRenderingOptions renderingOptions)
    {
      // Without a rendering loop, the last computed value is drawn unchanged.
      if (hasRenderingLoop)
      {
        var now = DateTime.Now;
        _frames = _frames + 1;
        var durationInSeconds = (now - _lastFpsResetTime).TotalSeconds;

        // Average since the last reset. Example: 45 frames over 1.5 s gives 30. The counter
        // restarts once a second has passed.
        _avgFps = (float)(_frames / durationInSeconds);

        if (durationInSeconds >= 1d)
        {
          _lastFpsResetTime = now;
          _frames = 0f;
        }
      }

      var fpsText = $"FPS: {_avgFps:F1}";
      canvas.DrawText(fpsText, 10, 150, this._fpsPaint);
    }
  }
}
