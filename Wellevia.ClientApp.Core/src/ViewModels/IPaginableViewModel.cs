/*
 * Contract for a bindable view model that shows items page by page. It exposes the item collection
 * and page options, loads the next page, re-filters by search term with cancellation, and reports
 * whether more data remains.
 */
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface IPaginableViewModel : IMvxNotifyPropertyChanged
    {
        MvxObservableCollectionEx<BaseItemViewModel> Items { get; }
        PageViewModel ViewOptions { get; set; }

        Task LoadNextItems();
        Task FilterBySearchTerm(System.Threading.CancellationToken ct);
        bool IsMoreDataAvailable();
    }
}
