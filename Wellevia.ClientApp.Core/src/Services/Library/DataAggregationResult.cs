using System.Collections.Generic;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// One fetched page: its items, whether more pages follow and the options for the next page.
    /// </summary>
    public class DataAggregationResult<T> where T : BaseItemViewModel
    {
        public DataAggregationResult()
        {
        }

        public DataAggregationResult(bool hasMore, IList<T> items)
        {
            HasMore = hasMore;
            Items = items;
        }

        public IList<T> Items { get; set; }

        public bool HasMore { get; set; }

        /// <summary>
        /// Null means the next page is asked for with the options of the page just fetched.
        /// </summary>
        public PageViewModel ViewOptions { get; set; }
    }
}
