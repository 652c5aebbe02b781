using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Print;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    /// <summary>
    /// Creates print payments and lists the active ones for a work title and edition.
    /// </summary>
    public interface IPrintPaymentService
    {
        /// <summary>
        /// Returns a string produced for the created payment request.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<string> CreatePayment(PrintPaymentRequest paymentRequest);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintPaymentResponse[]> GetActive(string worktitleRef, string editionRef);

        /// <summary>
        /// Price quotes: the whole edition, each printable instrument of an edition, and each page
        /// of an instrument (all pages, or the chosen ones).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintPaymentResponse> PrintEditionPrice(string worktitleRef, string editionRef);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintPaymentResponse[]> PrintInstrumentPrice(string editionRef);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintPaymentResponse[]> PrintPagesPrice(string instrumentRef);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintPaymentResponse[]> PrintPagesPrice(string instrumentRef, PrintPricingPagesModel printPrincingModel, CancellationToken token);

        /// <summary>
        /// The cost of a payment request for pages of an instrument version, before it is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintPaymentResponse> CalculateCost(PrintPaymentRequest paymentRequest);
    }
}
