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

        /// <summary>
        /// Raised as a bookmark is added or removed, and again once the change is in place
        /// (Stable).
        /// </summary>
        event EventHandler<BookmarkChangedEventArgs> BookmarkChanged;

        /// <summary>
        /// Brings the stored annotation of the score up to date with the bookmark's change.
        /// </summary>
        void LoadScoreAnnotation(string bookmarkId);

        /// <summary>
        /// The score's annotation with the stored elements of each page (MetaData, keyed by page
        /// number); made and stored when the score has none.
        /// </summary>
        Task<Wellevia.ClientApp.ScoreViewer.Shared.Models.InstrumentAnnotationDto> InitAnnotationsAndStore(string layerId);

        /// <summary>
        /// Stores the element on its page (keyed by page number); false when it could not be.
        /// </summary>
        Task<bool> AddToCacheAndStore(string pageId, Wellevia.ClientApp.ScoreViewer.Shared.Models.DrawElementDto drawElementDto);

        /// <summary>
        /// Stores the score's annotation once a page of it is in use.
        /// </summary>
        Task<bool> AddToCacheAndStore(string pageId, Wellevia.ClientApp.ScoreViewer.Shared.Models.InstrumentAnnotationDto annotation);

        /// <summary>
        /// Removes the element from its stored page; false when the page does not hold it.
        /// </summary>
        Task<bool> RemoveFromCacheAndStore(string pageId, Wellevia.ClientApp.ScoreViewer.Shared.Models.DrawElementDto drawElementDto);

        /// <summary>
        /// The open score and its title.
        /// </summary>
        Wellevia.ClientApp.ScoreViewer.Shared.Models.KdaStoreItem ScoreMetadata { get; }

        string Title { get; }

        /// <summary>
        /// The page layout the score is shown in.
        /// </summary>
        Wellevia.ClientApp.ScoreViewer.Enums.LayoutMode GetCurrentLayoutMode();
    }
}
