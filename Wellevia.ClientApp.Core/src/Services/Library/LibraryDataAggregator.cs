using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// Collects the pages of a library list fetched through a handler: one page at a time, a new
    /// search term starts again from the first page and cancels the load in progress.
    /// </summary>
    public class LibraryDataAggregator<T> where T : BaseItemViewModel
    {
        private const int DefaultPageSize = 20;

        private readonly DataAggregateHandler<T> _handler;
        private readonly SemaphoreSlim _loadLock = new SemaphoreSlim(1, 1);
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public LibraryDataAggregator(DataAggregateHandler<T> handler)
        {
            _handler = handler;
            Items = new MvxObservableCollection<T>();
            MoreItemsAvailable = true;
        }

        public MvxObservableCollection<T> Items { get; }

        public string SearchTerm { get; private set; }

        /// <summary>
        /// Options of the next page; null starts from the first page.
        /// </summary>
        public PageViewModel ViewOptions { get; set; }

        public bool MoreItemsAvailable { get; private set; }

        /// <summary>
        /// Fetches the next page and appends its items, unless the last page was already loaded.
        /// </summary>
        public async Task LoadNextItems(CancellationToken cancellationToken = default)
        {
            var searchToken = _cts.Token;
            await _loadLock.WaitAsync(cancellationToken);
            try
            {
                if (!MoreItemsAvailable || searchToken.IsCancellationRequested)
                {
                    return;
                }

                var options = ViewOptions ?? new PageViewModel { PageSize = DefaultPageSize, Filter = SearchTerm };
                using (var linked = CancellationTokenSource.CreateLinkedTokenSource(searchToken, cancellationToken))
                {
                    var result = await _handler(options, linked.Token);
                    linked.Token.ThrowIfCancellationRequested();

                    if (result?.Items != null)
                    {
                        Items.AddRange(result.Items);
                    }

                    MoreItemsAvailable = result?.HasMore == true;
                    ViewOptions = result?.ViewOptions ?? options;
                }
            }
            finally
            {
                _loadLock.Release();
            }
        }

        /// <summary>
        /// Cancels the load in progress and lists the first page for the term.
        /// </summary>
        public Task Search(string searchTerm)
        {
            var previous = _cts;
            _cts = new CancellationTokenSource();
            previous.Cancel();

            SearchTerm = searchTerm ?? string.Empty;
            Clear();
            return LoadNextItems();
        }

        /// <summary>
        /// Lists the first page again, e.g. after the underlying items changed.
        /// </summary>
        public Task ReloadCurrentPageAsync(CancellationToken cancellationToken)
        {
            Clear();
            return LoadNextItems(cancellationToken);
        }

        public void Clear()
        {
            Items.Clear();
            ViewOptions = null;
            MoreItemsAvailable = true;
        }
    }
}
