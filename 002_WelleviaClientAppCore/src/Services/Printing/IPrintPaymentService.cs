using System.Runtime.CompilerServices;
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
    }
}
