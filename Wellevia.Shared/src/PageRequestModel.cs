/*
 * Requests one numbered page of a given size. No bounds are checked, so zero or negative values
 * are passed on as given.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class PageRequestModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _page;
        public int Page { get => _page; set => _page = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageSize;
        public int PageSize { get => _pageSize; set => _pageSize = value; }
    }
}
