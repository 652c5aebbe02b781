/*
 * Extends the paging query with styles; the setter stores a fresh copy with exact duplicates
 * removed, and null stays null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Wellevia.Platform.Contracts.Search
{
    public class EditionPageableQuery : PageableQuery
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> _styles;
        public List<string> Styles
        {
            get { return _styles; }
            set { _styles = value?.Distinct().ToList(); }
        }
    }
}
