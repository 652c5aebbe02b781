using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Rows of the recently played list: one library cell for each recent content item.
    /// </summary>
    public static class RecentlyItemsViewHelper
    {
        public static NSTableViewSource GetItemSetSource(NSTableView tableView, IMvxViewModel viewModel)
        {
            return LibraryItemsTableSource<ContentItemViewModel, LibraryCell>.Create(tableView, (viewModel as ILibraryItemsViewModel<ContentItemViewModel>)?.Items);
        }
    }
}
