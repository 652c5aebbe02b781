using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Subscription;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Receipt validation, product listing and order lookup carry no Authorization header; only the
    /// calls tied to the current user send one.
    /// </summary>
    public interface ISubscriptionApi
    {
        /// <summary>
        /// Validates the receipt.
        /// </summary>
        /// <returns>The receipt async.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/subscription/validatedreceipt")]
        Task<ReceiptModel> GetValidatedReceipt([Body] ReceiptModel receipt);

        /// <summary>
        /// Gets the receipt for the connected user.
        /// </summary>
        /// <returns>The receipt.</returns>
        /// <param name="cancellationToken">Cancellation token.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/subscription/uservalidreceipt")]
        [Headers("Authorization: Bearer")]
        Task<ReceiptModel> GetMostRecentSubsciption(CancellationToken cancellationToken);

        /// <summary>
        /// Assigns the given subscription
        /// </summary>
        /// <param name="receipt">Receipt.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Post("/v3/subscription/assign")]
        [Headers("Authorization: Bearer")]
        Task<bool> Assign([Body] ReceiptModel receipt, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the products.
        /// </summary>
        /// <returns>The products.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/subscription/products")]
        Task<IList<SubscriptionProduct>> GetProducts(StoreType storeType);

        /// <summary>
        /// Calls the API to check if the user could download a score/page
        /// </summary>
        /// <param name="link"></param>
        [MethodImpl(MethodImplOptions.NoInlining), Headers("Authorization: Bearer"), Post("/v3/subscription/validatePartsQuota")]
        Task<bool> CheckIfScoreAvailable(LinkModel link);

        /// <summary>
        /// Whether the user may open the instrument, or the layer of it, and opened it before.
        /// </summary>
        [Headers("Authorization: Bearer"), Get("/v3/subscription/validateLink")]
        Task<ValidationModel> IsLinkOrInstrumentAvailableAsync(string linkId, string instrumentRef, bool isInstrumentVersion);

        /// <summary>
        /// Returns (optionally) receipt for subscription with Ref that could be given by user (as in App Store)
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="storeType"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Get("/v3/subscription/{storeType}/lookup/{orderId}")]
        Task<ReceiptModel> GetReceiptWithOrderId([Query] StoreType storeType, [Query] string orderId);
    }
}
