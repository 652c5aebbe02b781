/*
 * Holds two readonly IBookmarkIndicatorDrawer references next to the same four write-only values
 * as BookmarkIndicatorDrawParams. DrawOnCanvas receives a SkiaSharp canvas, its image info and a
 * ScrollMode.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator;
using SkiaSharp;
using Xamarin.Forms;
using ScrollMode = Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator.ScrollMode;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
  public class BookmarkIndicatorDrawer
  {
    /// <summary>
    /// Readonly, so this reference can be assigned only during construction and stays fixed for the
    /// object's life.
    /// </summary>
    private readonly IBookmarkIndicatorDrawer _navDrawer;

    private readonly IBookmarkIndicatorDrawer _viewDrawer;

    private int _pageCount;
    private float _scale;
    private IEnumerable<BookMark> _bookmarkedPages;
    private float _downloadProgress;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BookmarkIndicatorDrawer() {}

    public int PageCount
    {
      set => _pageCount = value;
    }

    public float Scale
    {
      set => _scale = value;
    }

    public IEnumerable<BookMark> BookmarkedPages
    {
      set => _bookmarkedPages = value;
    }

    public float DownloadProgress
    {
      set => _downloadProgress = value;
    }

    /// <summary>
    /// ScrollMode resolves through the using alias to the ScrollBarIndicator type, whatever other
    /// ScrollMode the imported namespaces hold.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DrawOnCanvas(SKCanvas canvas, SKImageInfo info, ScrollMode scrollMode) { }
  }
}
