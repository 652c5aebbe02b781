/*
 * Carries paging and filter input for an annotation listing as plain settable values: a page
 * number and page size, plus title text and an artist reference. None of them is checked here, so
 * zero, negative or null values pass through unchanged.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class AnnotationPageViewModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageNumber;
        public int PageNumber { get => _pageNumber; set => _pageNumber = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageSize;
        public int PageSize { get => _pageSize; set => _pageSize = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _titleQuery;
        public string TitleQuery { get => _titleQuery; set => _titleQuery = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _artistRef;
        public string ArtistRef { get => _artistRef; set => _artistRef = value; }
    }
}
