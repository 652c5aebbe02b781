using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Print;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Print prices for an edition, its instruments and an instrument's pages. The refs go as
    /// query parameters, and the page selection as the body.
    /// </summary>
    public interface IPrintPricingApi
    {
        [Get("/v3/printpricing/edition")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse> GetEditionPrice(string worktitleRef, string editionRef);

        [Get("/v3/printpricing/instruments")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse[]> GetInstrumentPrice(string editionRef);

        [Get("/v3/printpricing/instrument/{instrumentRef}/pages")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse[]> GetInstrumentPages(string instrumentRef);

        [Post("/v3/printpricing/instrument/{instrumentRef}/pages")]
        [Headers("Authorization: Bearer")]
        Task<PrintPaymentResponse[]> GetInstrumentPages(string instrumentRef, [Body] PrintPricingPagesModel pages, CancellationToken cancellationToken);
    }
}
