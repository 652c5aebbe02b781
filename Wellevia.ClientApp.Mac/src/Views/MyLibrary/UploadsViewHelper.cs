using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Rows of the uploads list: one upload cell for each uploaded file.
    /// </summary>
    public static class UploadsViewHelper
    {
        public static NSTableViewSource GetItemSetSource(NSTableView tableView, IMvxViewModel viewModel)
        {
            return LibraryItemsTableSource<UploadsInfoViewModel, UploadCell>.Create(tableView, (viewModel as ILibraryItemsViewModel<UploadsInfoViewModel>)?.Items);
        }
    }
}
