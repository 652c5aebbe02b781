/*
 * Async delegate producing a DataAggregationResult of view-model items for given page options,
 * cancellable by token.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public delegate Task<DataAggregationResult<T>> DataAggregateHandler<T>(PageViewModel viewOptions, CancellationToken cancellationToken)
        where T : BaseItemViewModel;
}
