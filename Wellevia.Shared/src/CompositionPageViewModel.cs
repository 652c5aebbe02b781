/*
 * Carries one composition list query: title and artist filters, a sort field and direction, a page
 * size, and a continuation token for paging. All are plain values with no validation.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class CompositionPageViewModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _title;
        public string Title { get => _title; set => _title = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _artistId;
        public string ArtistId { get => _artistId; set => _artistId = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _sortField;
        public string SortField { get => _sortField; set => _sortField = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SortDirectionModel _sortOrder;
        public SortDirectionModel SortOrder { get => _sortOrder; set => _sortOrder = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _continuationToken;
        /// <summary>
        /// Null or empty is simply stored; unlike PageViewModel, this class exposes no flag derived
        /// from the token.
        /// </summary>
        public string ContinuationToken { get => _continuationToken; set => _continuationToken = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageSize;
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        public int PageSize { get => _pageSize; set => _pageSize = value; }
    }
}
