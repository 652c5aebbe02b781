/*
 * Write-only settings holder: page count, a bookmark sequence, a scale and a download progress go
 * in through setter-only properties and can be read only inside the class.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
  public class BookmarkIndicatorDrawParams
  {
    private int _pageCount;
    private IEnumerable<BookMark> _bookmarkedPages;
    private float _scale;
    private float _downloadProgress;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BookmarkIndicatorDrawParams() { }

    public int PageCount
    {
      set => _pageCount = value;
    }

    public IEnumerable<BookMark> BookmarkedPages
    {
      // Keeps the given reference itself, so a lazy sequence stays lazy and later changes to a
      // backing list show through.
      set => _bookmarkedPages = value;
    }

    public float DownloadProgress
    {
      set => _downloadProgress = value;
    }

    public float Scale
    {
      set => _scale = value;
    }
  }
}
