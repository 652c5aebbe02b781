/*
 * Declares an authorized Refit client for print payments: creating one, polling its status by
 * transaction id, or listing active ones.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Print;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IPrintPaymentApi
    {
        [Post("/v3/printpayments")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse> Create(PrintPaymentRequest request);

        [Get("/v3/printpayments/{printTransactionId}")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse> GetStatus(string printTransactionId);

        /// <summary>
        /// The two refs are unattributed on a GET, so they go out as query parameters; the array
        /// can hold several payments.
        /// </summary>
        [Get("/v3/printpayments/active")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse[]> GetActive(string worktitleRef, string editionRef);
    }
}
