/*
 * Wraps a list of lookup items; unlike the search results, the list is stored as given, without
 * copying or removing duplicates.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Wellevia.Platform.Contracts.Search
{


    public class LookupResult
    {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<LookupResultItem> _items;

        public List<LookupResultItem> Items
        {
            get { return _items; }
            set
            {
                _items = value;
            }
        }
    }
}
