using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Rows of the default library list: one library cell for each content item.
    /// </summary>
    public static class MyLibraryTableViewHelper
    {
        public static NSTableViewSource GetItemSetSource(NSTableView tableView, IMvxViewModel viewModel)
        {
            return LibraryItemsTableSource<ContentItemViewModel, LibraryCell>.Create(tableView, (viewModel as ILibraryItemsViewModel<ContentItemViewModel>)?.Items);
        }
    }
}
