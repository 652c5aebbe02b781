using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services.Printing;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    public static class PrintNavigationServiceExtensions
    {
        /// <summary>
        /// Opens the page selection of the score's print; false when the score cannot be printed
        /// page by page.
        /// </summary>
        public static async Task<bool> StartPrintAsync(this IPrintNavigationService printNavigationService, PrintNavigationArgs args)
        {
            if (string.IsNullOrEmpty(args?.ScoreId) || !await printNavigationService.IsPageLevelPrintAvailable(args.ScoreId))
                return false;
            await printNavigationService.NavigateToPageSelector(args.ScoreId);
            return true;
        }
    }
}
