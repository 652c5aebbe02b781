/*
 * Print navigation keyed by instrument version id: it builds a print link, opens the page
 * selector, and asks whether page-level printing is offered.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Core.Services.Printing
{
    public interface IPrintNavigationService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PrintNavLink> CreatePrintNavLink(string instrumentVersionId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task NavigateToPageSelector(string instrumentVersionId);

        /// <summary>
        /// Asynchronous, so callers await it before deciding whether to offer the page selector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> IsPageLevelPrintAvailable(string instrumentVersionId);
    }
}
