/*
 * Contract for restoring subscriptions from the platform store and for looking up a single order
 * by id and store type.
 */
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Services.Caching;

namespace Wellevia.ClientApp.Core.Services.Billing
{
    public interface IBillingRestore
    {
        /// <summary>
        /// Both parameters have defaults, so callers may omit them; default(CancellationToken) can
        /// never be cancelled.
        /// </summary>
        Task<RestoreSubscriptionResult> RestoreAsync(bool suppressErrorDialogs = false, CancellationToken cancellationToken = default(CancellationToken));
        Task<RestoreSubscriptionResult> LookUpOrder(string orderdId, StoreType storeType);
        string StoreName { get; }
    }
}
