/*
 * View model that keeps a bookmark manager from its constructor. The movement list, page count and
 * settings go in through setters that call BaseViewModel.SetProperty, and two events let listeners
 * hear of bookmark updates and layer changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator.Models;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;

namespace Wellevia.ClientApp.ScoreViewer.Controls.ScrollBarIndicator
{
  public class ScoreScrollBarViewModel : BaseViewModel
  {
    private readonly IMvxLog _log;
    private ScrollBarSettings _settings;
    private int _pageCount;

    private readonly IBookmarkManager _bookmarkManager;

    private ObservableCollection<Movement> _movements;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ScoreScrollBarViewModel(IBookmarkManager bookmarkManager)
    {
      // The reference is stored as given, with no null check.
      _bookmarkManager = bookmarkManager;
    }

    public event EventHandler<BookmarkModifiedEventArgs> BookmarksUpdated;

    public event EventHandler BookmarkLayerChanged;

    /// <summary>
    /// A getter-only auto-property, so only a constructor can assign it.
    /// </summary>
    public IEnumerable<BookMark> Bookmarks { get; }

    public ObservableCollection<Movement> Movements
    {
      set => SetProperty(ref _movements, value);
    }

    public int PageCount
    {
      set => SetProperty(ref _pageCount, value);
    }

    public ScrollBarSettings Settings
    {
      set => SetProperty(ref _settings, value);
    }
  }
}
