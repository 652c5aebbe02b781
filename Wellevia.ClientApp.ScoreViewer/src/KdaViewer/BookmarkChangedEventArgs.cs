using System;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// A bookmark that changed, and how far the change is.
    /// </summary>
    public class BookmarkChangedEventArgs : EventArgs
    {
        public BookmarkChangedEventArgs(BookMark bookmark, BookmarkData state)
        {
            Bookmark = bookmark;
            State = state;
        }

        public BookMark Bookmark { get; }

        public BookmarkData State { get; }
    }
}
