/*
 * Adds a free-text title filter to the paging, sorting and continuation state inherited from
 * PageViewModel.
 */
using System.Diagnostics;

namespace Wellevia.Shared
{
    public class ArtistCompositionsPageViewModel : PageViewModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _titleQuery;
        public string TitleQuery { get => _titleQuery; set => _titleQuery = value; }
    }
}
