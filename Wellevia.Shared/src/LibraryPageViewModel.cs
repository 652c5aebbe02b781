/*
 * Extends PageViewModel with an artist reference and a page number, giving numbered paging
 * alongside the inherited continuation token and sort settings.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class LibraryPageViewModel : PageViewModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _artistRef;
        public string ArtistRef { get => _artistRef; set => _artistRef = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _pageNr;
        public int PageNr { get => _pageNr; set => _pageNr = value; }
    }
}
