namespace Wellevia.ClientApp.ScoreViewer.Rendering.Renderers
{
  using System;
  using System.IO;
  using KdaViewer.Models;
  using MvvmCross;
  using Infrastructure;
  using MvvmCross.Logging;
  using Services;
  using Services.Rendering;
  using SkiaSharp;
  using Utils;
  using Utils.Cache;

  /// <summary>
  /// Renders the base score (no annotations).
  /// Renders element based on the model supplied as their bounds do not need to be synchronized.
  /// </summary>
  /// <inheritdoc cref="Rendering.Renderers.IRenderer{KdaViewer.Models.PageModel}" />
  public class KdaRenderer : IRenderer<PageModelState>
  {
    /// <summary>
    /// One static cache shared by every instance, limited to 32 MB, with entries released after 10
    /// minutes without access.
    /// </summary>
    private static readonly MemoryCache<string> _cache;
    private const long DefaultCacheSize = 1024 * 1024 * 32; // 32MB

    private const double ThumbnailScale = 1.0;

    // The first four bytes of the PNG signature, read as a little-endian integer.
    private const int PngHeader = 0x474e5089;

    private IScorePageData _scorePageData;
    private readonly IMvxLog _log;
    private readonly IContentBoundsService _contentBoundsService;
    private readonly IPageLayoutManager _pageLayoutManager;

    private readonly SKPaint _blackStroke;


    static KdaRenderer()
    {
      _cache = new MemoryCache<string>(DefaultCacheSize ,TimeSpan.FromMinutes(10));
    }

    /// <summary>
    /// Initializes a new instance of type <see cref="KdaRenderer"/>.
    /// </summary>
    /// <param name="scorePageData">An instance of type <see cref="IScorePageData"/> or
    /// left blank for automatic resolution.</param>
    public KdaRenderer(IScorePageData scorePageData = null)
    {
      IMvxLogProvider logProvider = null;
      _log = Mvx.IoCProvider?.TryResolve(out logProvider) == true ? logProvider.GetLogFor<KdaRenderer>() : null;
    }

    /// <summary>
    /// Takes the pages of the score to render.
    /// </summary>
    public void Init(IScorePageData scorePageData)
    {
      _scorePageData = scorePageData;
    }

    /// <summary>
    /// Clears the cache entirely.
    /// </summary>
    public static void ClearScoreCache()
    {
      _cache.Clear();
    }

    /// <summary>
    /// Releases cache that has not been accessed in a long time.
    /// Current default unload time is 10 minutes of inactivity.
    /// </summary>
    public static void ReleaseOldCache()
    {
      _cache.ReleaseOldItems();
    }

    /// <summary>
    /// Renders a scrore page canvas.
    /// Renders per page and not per score.
    /// </summary>
    /// <param name="canvas">Represents the canvas to draw into</param>
    /// <param name="data">Represents a page <see cref="PageModelState"/>.</param>
    public void Render(SKCanvas canvas, PageModelState data, SkiaRenderingOptions renderingOptions)
    {
      // A page whose data has not loaded draws nothing; a page that starts with the PNG signature
      // is an image, any other a KDA page.
      if (data?.Data == null)
      {
        return;
      }

      var isKda = data.Data.Length < sizeof(int) || BitConverter.ToInt32(data.Data, 0) != PngHeader;

      using var canvasSaver = new SKAutoCanvasRestore(canvas);
      canvas.Translate(renderingOptions?.CanvasOffsetLeft ?? 0, renderingOptions?.CanvasOffsetTop ?? 0);
      canvas.Scale(renderingOptions?.CanvasScaleFactor ?? 1);
      Render(data.PageModel.PageId ?? data.PageModel.Id, canvas, data.Data, isKda, data.PageModel.TargetRect);
    }

    /// <summary>
    /// Draws the image to the destination <see cref="SKRect"/> according to the hints that were passed for scaling and cropping.
    /// </summary>
    /// <param name="identifier">The identifier used for caching.</param>
    /// <param name="canvas">The canvas to draw into.</param>
    /// <param name="imageContent">The image containing byte array.</param>
    /// <param name="targetRect">The destination rectangle - where it should be drawn.</param>
    public void DrawImage(string identifier, SKCanvas canvas, byte[] imageContent, SKRect targetRect)
    {
      // The whole image is used as the source rectangle and scaled to fit the target rectangle.
      using var image = SKImage.FromEncodedData(imageContent);
      canvas.DrawImage(image, SKRect.Create(image.Width, image.Height), targetRect);
    }
    /// <summary>
    /// Renders a raw image.
    /// </summary>
    /// <param name="identifier">Identifier</param>
    /// <param name="canvas"><see cref="SKCanvas"/>SKCanvas to render on.</param>
    /// <param name="imageContent">The Image data.</param>
    /// <param name="targetRect">The target rectangle.</param>
    public void Render(string identifier, SKCanvas canvas, byte[] imageContent, SKRect targetRect)
    {
      Render(identifier, canvas, imageContent, false, targetRect);
    }

    /// <summary>
    /// Renders a score even if we have to make some comprommises (e.g. too large page).
    /// </summary>
    /// <param name="identifier">Identifier</param>
    /// <param name="canvas"><see cref="SKCanvas"/>SKCanvas to render on.</param>
    /// <param name="pageData">Model for page passed by image link.</param>
    /// <param name="isKda">Is kda</param>
    public void Render(string identifier, SKCanvas canvas, byte[] pageData, bool isKda, SKRect targetRect)
    {
      try
      {
        // Null or empty input draws nothing.
        if (canvas == null || pageData == null || pageData.Length == 0)
        {
          return;
        }

        // Pages larger than 100000 bytes are decoded and re-encoded as PNG before they are cached.
        var loadAsThumbnail = pageData.Length > 100000;

        switch (isKda)
        {
          case true:
          {
            using var mem = new MemoryStream(pageData);
            using var reader = new KdaReader.Skia.KdaReader(mem);
            // KDA pages are drawn at the origin; targetRect is not used and nothing is cached for
            // them.
            var pages = reader.LoadProgressive(false);

            foreach (var bitmap in pages)
            {
              bitmap.Render(canvas, 0, 0);
            }

            break;
          }
          default:
          {
            if (!_cache.TryGetValue(identifier, out byte[] image))
            {
              if (loadAsThumbnail)
              {
                var bitmap = SKBitmap.Decode(pageData);
                var stream = new MemoryStream();
                bitmap.Encode(stream, SKEncodedImageFormat.Png, 80);
                image = stream.ToArray();
              }
              else
              {
                image = pageData;
              }

              // The cache counts the image's bytes toward its size.
              _cache?.Add(identifier, image);
            }

            DrawImage(identifier, canvas, image, targetRect);
            break;
          }
        }
      }
      catch (Exception ex)
      {
        // Rendering errors are only logged and are not thrown to the caller.
        _log?.Error(ex, ex.Message);
      }
    }
  }
}
