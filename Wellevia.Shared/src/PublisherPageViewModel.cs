/*
 * Extends PageViewModel with an artist reference and an IsEducational flag, which is false when
 * unset, on top of the inherited paging state.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class PublisherPageViewModel : PageViewModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _artistRef;
        public string ArtistRef { get => _artistRef; set => _artistRef = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isEducational;
        public bool IsEducational { get => _isEducational; set => _isEducational = value; }
    }
}
