/*
 * On Big Sur or later, switches a table view to the full-width style; earlier systems keep its
 * style.
 */
using AppKit;

namespace Wellevia.ClientApp.Mac.Extensions
{
    public static class NSTableViewExtensions
    {
        public static void AdjustMargisForBigSur(this NSTableView tableView)
        {
            if (Helpers.SystemVersionChecker.IsGreaterOrEqualThanBigSur)
            {
                tableView.Style = NSTableViewStyle.FullWidth;
            }
        }
    }
}
