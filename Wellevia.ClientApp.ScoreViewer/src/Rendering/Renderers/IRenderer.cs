namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using SkiaSharp;

  /// <summary>
  /// Draws one kind of data onto the canvas of the score view.
  /// </summary>
  /// <typeparam name="T">The data the renderer draws.</typeparam>
  public interface IRenderer<in T>
  {
    void Render(SKCanvas canvas, T data, SkiaRenderingOptions renderingOptions);
  }
}
