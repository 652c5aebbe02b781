using System.Collections.Generic;
using System.Linq;
using KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.KdaViewer;

namespace Wellevia.ClientApp.ScoreViewer.Services.Repositories.Bookmarks
{
    /// <summary>
    /// The bookmarks of the score page's bookmark layer, in page order, and the moves of the view
    /// between the pages they mark.
    /// </summary>
    public class AnnotationLayerManager
    {
        private readonly IBookmarkManager _bookmarkManager;
        private readonly System.Func<KdaView> _kdaView;
        private List<BookMark> _bookmarks;

        public AnnotationLayerManager(IBookmarkManager bookmarkManager, System.Func<KdaView> kdaView)
        {
            _bookmarkManager = bookmarkManager;
            _kdaView = kdaView;
            _bookmarkManager.BookmarksModified += (sender, e) => ReloadBookmarks();
            _bookmarkManager.BookmarkLayerChanged += (sender, e) => ReloadBookmarks();
        }

        /// <summary>
        /// The bookmarks, or null before a bookmark layer is loaded.
        /// </summary>
        public IReadOnlyList<BookMark> Bookmarks => _bookmarks;

        public bool BookmarksIsNull => _bookmarks == null;

        public bool BookmarksIsNullOrEmpty => _bookmarks == null || _bookmarks.Count == 0;

        public BookMark FirstBookmark => _bookmarks?.FirstOrDefault();

        /// <summary>
        /// The first bookmark of the pages shown.
        /// </summary>
        public BookMark FirstDisplayedAnnotation
        {
            get
            {
                var page = _kdaView()?.ViewState?.PageCurrent;
                return _bookmarks?.FirstOrDefault(bookmark => bookmark.PageNumber == page);
            }
        }

        public void ReloadBookmarks()
        {
            _bookmarks = _bookmarkManager.BookmarkLayer == null ? null : _bookmarkManager.Bookmarks.ToList();
            SortBookmarks();
        }

        public void SortBookmarks()
        {
            _bookmarks?.Sort((first, second) => first.PageNumber.CompareTo(second.PageNumber));
        }

        /// <summary>
        /// The view goes to the next page with a bookmark.
        /// </summary>
        public void NextPageAnnotation()
        {
            var view = _kdaView();
            var next = _bookmarks?.FirstOrDefault(bookmark => bookmark.PageNumber > view?.ViewState?.PageCurrent);
            if (next != null)
                GoTo(view, next.PageNumber);
        }

        /// <summary>
        /// The view goes to the previous page with a bookmark.
        /// </summary>
        public void PreviousPageAnnotation()
        {
            var view = _kdaView();
            var previous = _bookmarks?.LastOrDefault(bookmark => bookmark.PageNumber < view?.ViewState?.PageCurrent);
            if (previous != null)
                GoTo(view, previous.PageNumber);
        }

        private static void GoTo(KdaView view, int pageNumber)
        {
            view.ViewState.PageCurrent = pageNumber;
            view.PerformLayoutDebounced();
        }
    }
}
