using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Menu;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Base for library search screens; after base preparation, the filter control is shown only if
    /// the platform has options for the current search context.
    /// </summary>
    public abstract class SearchLibraryViewModel : BaseLibraryViewModel
    {
        protected ISearchPlatformService _searchPlatform;

        public bool IsVisibleNewPlaylist { get; protected set; }

        protected override SortMenuType MenuType => SortMenuType.Music;

        /// <summary>
        /// A search link carries the term the list starts with.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            base.Prepare(link);
            NavLink = link;
            _searchTerm = (link as SearchNavLink)?.SearchTerm ?? string.Empty;
            _viewOptions.Filter = _searchTerm;
            _requestData = true;
        }

        /// <summary>
        /// Fetches the next page of results for the search term into the list.
        /// </summary>
        public abstract Task Populate();

        protected override Task GetItems() => Populate();

        /// <summary>
        /// Runs a load; its errors are logged here and end the load rather than escaping it.
        /// </summary>
        protected async Task RunSafe(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"{GetType().Name} could not load its results");
            }
        }

        /// <summary>
        /// Appends a fetched page and keeps its continuation token for the next one.
        /// </summary>
        protected void AddPage(IEnumerable<BaseItemViewModel> items, string continuationToken)
        {
            Items.AddRange(items);
            _viewOptions.ContinuationToken = continuationToken;
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(continuationToken);
        }
    }
}
