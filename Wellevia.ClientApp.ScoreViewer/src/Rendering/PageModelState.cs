namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using global::KdaViewer.Models;
  using Renderers;
  using SkiaSharp;

  /// <summary>
  /// Holds PageModel state
  /// </summary>
  public class PageModelState
  {
    /// <summary>
    /// Ctor
    /// </summary>
    public PageModelState(PageModel pageModel, byte[] data, bool didLoadSuccessfuly)
    {
      // ImageUrl and IsMusic read through PageModel, so a null model makes them throw when
      // accessed.
      PageModel = pageModel;
      Data = data;
      // Unlike the other members, DidLoadSuccessfully can be changed after construction.
      DidLoadSuccessfully = didLoadSuccessfuly;
    }

    /// <summary>
    /// Model
    /// </summary>
    public PageModel PageModel { get; private set; }
    /// <summary>
    /// Image Url
    /// </summary>
    public string ImageUrl => PageModel.ImageUrl;
    /// <summary>
    /// Data
    /// </summary>
    public byte[] Data { get; private set; }
    /// <summary>
    /// Is Music
    /// </summary>
    public bool IsMusic => PageModel.IsMusicPage;
    /// <summary>
    /// Is Loaded
    /// </summary>
    public bool DidLoadSuccessfully { get; set; }

    /// <summary>
    /// The page's rectangle in its own units.
    /// </summary>
    public SKRect Bounds => SKRect.Create(PageModel?.Width ?? 0, PageModel?.Height ?? 0);

    /// <summary>
    /// The page drawn by the score renderer on white, in a bitmap of its bounds; null while its
    /// data has not loaded.
    /// </summary>
    public SKBitmap GetBitmap()
    {
      if (Data == null)
      {
        return null;
      }

      var bitmap = SkiaUtils.CreateCompatibleBitmap(Bounds.Width, Bounds.Height);
      using var canvas = new SKCanvas(bitmap);
      canvas.Clear(SKColors.White);
      new KdaRenderer().Render(canvas, this, new SkiaRenderingOptions());
      return bitmap;
    }

    /// <summary>
    /// Drops the page's data; the state stays for hit tests.
    /// </summary>
    public void Release()
    {
      Data = null;
      DidLoadSuccessfully = false;
    }
  }
}
