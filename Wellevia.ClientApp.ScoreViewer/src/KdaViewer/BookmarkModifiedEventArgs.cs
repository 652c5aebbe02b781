using System;
using System.Collections.Generic;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// The bookmarks changed; carries the bookmarks as they are now.
    /// </summary>
    public class BookmarkModifiedEventArgs : EventArgs
    {
        public BookmarkModifiedEventArgs(IEnumerable<BookMark> bookmarks)
        {
            Bookmarks = bookmarks;
        }

        public IEnumerable<BookMark> Bookmarks { get; }
    }
}
