using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Rows of the user's annotations list: one annotation cell for each annotated score.
    /// </summary>
    public static class AnnotationsViewHelper
    {
        public static NSTableViewSource GetItemSetSource(NSTableView tableView, IMvxViewModel viewModel)
        {
            return LibraryItemsTableSource<AnnotationInfoViewModel, AnnotationCell>.Create(tableView, (viewModel as ILibraryItemsViewModel<AnnotationInfoViewModel>)?.Items);
        }
    }
}
