/*
 * Carries one page of search hits with a paging token and total count; assigning null to the token
 * or count is ignored, so neither can be cleared once set.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using Wellevia.Shared;
using System.Linq;

namespace Wellevia.Platform.Contracts.Search
{
    public class GenericSearchResult<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<T> _items;
        public List<T> Items
        {
            get { return _items; }
            // Items are compared by default equality; the view models here define no Equals, so
            // only repeated references to one object are dropped.
            set { _items = value?.Distinct().ToList(); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _continuationToken;
        public string ContinuationToken
        {
            get { return _continuationToken; }
            set
            {
                if (value != null) _continuationToken = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long? _totalItems;
        public long? TotalItems
        {
            get { return _totalItems; }
            set
            {
                if (value != null) _totalItems = value;
            }
        }
    }
}
