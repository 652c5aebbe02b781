namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    public interface IKdaViewState : IKdaViewMode
    {
        event System.EventHandler<CurrentPageChangedEventArgs> CurrentPageChanged;

        event System.EventHandler<BookmarkLayerChangedEventArgs> BookmarkLayerChanged;

        event System.EventHandler<NavigationModeChangeEventArgs> NavigationModeChanged;

        event System.EventHandler<ScoreDocumentChangedArgs> ScoreDocumentChanged;

        /// <summary>
        /// Page numbers of every page currently on screen; CurrentPage and the focused page are
        /// tracked separately from this set.
        /// </summary>
        int[] CurrentVisiblePages { get; }

        int CurrentPage { get; }

        /// <summary>
        /// Null when no page has focus, while CurrentFocusedPageIndex is a plain int with no such
        /// empty state.
        /// </summary>
        int? CurrentFocusedPageNumber { get; }

        int CurrentFocusedPageIndex { get; }

        string BookmarkLayerId { get; }

        bool IsScrollSuppressed { get; set; }

        bool IgnoreUpdateThumb { get; set; }

        /// <summary>
        /// Whether a lasso selection is in place.
        /// </summary>
        bool LassoActive { get; set; }

        /// <summary>
        /// Where the list of the pages was scrolled to by the user, and whether it moved from the
        /// start.
        /// </summary>
        System.Drawing.PointF ViewOffset { get; set; }

        bool Changed { get; set; }

        void Init(int startingPage, string activeLayer, bool isNavigationMode);

        void Cleanup();

        void ChangeDocument(string id);

        void ChangeMode(bool enableNavigation);

        /// <summary>
        /// Passing force requests the update even when the page number is unchanged.
        /// </summary>
        void UpdateCurrentPage(int pageNumber, bool force = false);

        void UpdateCurrentFocusedPageIndex(int focusedPageIndex);

        void UpdateVisiblePageNumbers(int[] visiblePageNumbers);

        void ChangeBookmarkLayer(string layerId);
    }
}
