using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Library
{
    /// <summary>
    /// Interface for library view models that display lists of items
    /// </summary>
    /// <typeparam name="T">type of items to be displayed</typeparam>
    public interface ILibraryItemsViewModel<T> : ISortableListViewModel, IMvxNotifyPropertyChanged where T : BaseItemViewModel
    {
        /// <summary>
        /// Observable so bound views update as pages are appended.
        /// </summary>
        MvxObservableCollection<T> Items { get; }

        /// <summary>
        /// Paging options used when loading further items.
        /// </summary>
        PageViewModel ViewOptions { get; }

        IRibbonViewModel RibbonModel { get; }

        /// <summary>
        /// Takes an object parameter, typed loosely for the view to pass any value.
        /// </summary>
        IMvxCommand<object> OpenSortMenu { get; }
        IMvxCommand ClearSearchFieldCommand { get; }

        string Title { get; }
        string NoItemsLabel { get; }
        string SearchTerm { get; set; }

        /// <summary>
        /// False once the last page has loaded; guards LoadNextItems.
        /// </summary>
        bool MoreItemsAvailable { get; }
        /// <summary>
        /// Used with NoItemsLabel to show an empty state.
        /// </summary>
        bool HasAnyItems { get; }

        /// <summary>
        /// Appends the next page to Items.
        /// </summary>
        Task LoadNextItems();
    }
}
