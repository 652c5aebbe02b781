using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// Bookmarks live on their own layer, so this manager also manages layers. Observers should
    /// listen to the events below rather than poll the collections.
    /// </summary>
    public interface IBookmarkManager : ILayerManager
    {
        event EventHandler<PageSkipStateChangedArgs> PageSkipStateChanged;
        event EventHandler<BookmarkModifiedEventArgs> BookmarksModified;
        event EventHandler BookmarkLayerChanged;

        IEnumerable<BookMark> Bookmarks { get; }
        Layer BookmarkLayer { get; }

        void ChangeBookmarkLayer(string layerId);
        /// <summary>
        /// Returns null when the toggle removes the bookmark on that page. It returns the bookmark
        /// when one is created with the given color.
        /// </summary>
        Task<BookMark?> Toggle(int page, string color);
        Task<bool> ToggleSkip(int page);

        /// <summary>
        /// request to create a new REPEAT START bookmark on the given page
        /// </summary>
        Task<bool> RepeatStart(int page);

        /// <summary>
        /// request to create a new REPEAT END bookmark on the given page
        /// </summary>
        Task<bool> RepeatEnd(int page);

        /// <summary>
        /// Removes the bookmark of the given type on the given page; false when there is none.
        /// </summary>
        Task<bool> DeleteBookMarkByPage(int page, BookMarkType type);

        /// <summary>
        /// Load, Save, Flush and Close act on the bookmark store as async steps. Await each one
        /// before starting the next.
        /// </summary>
        Task Load();
        Task Save();
        Task Flush();
        Task Close();
        void ResetTemporaryFlag();
    }
}
