using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Rows of the offline list: one offline cell for each score stored offline.
    /// </summary>
    public static class OfflineViewHelper
    {
        public static NSTableViewSource GetItemSetSource(NSTableView tableView, IMvxViewModel viewModel)
        {
            return LibraryItemsTableSource<OfflineItemViewModel, OfflineCell>.Create(tableView, (viewModel as ILibraryItemsViewModel<OfflineItemViewModel>)?.Items);
        }
    }
}
