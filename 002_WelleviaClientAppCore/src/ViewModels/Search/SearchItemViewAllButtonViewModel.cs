using MvvmCross.Commands;
using Wellevia.ClientApp.ScoreViewer.Shared.ApiContracts.Responses;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    /// <summary>
    /// Search-result row for a "view all" button; ItemType is fixed to ViewAllButton.
    /// </summary>
    public class SearchItemViewAllButtonViewModel: BaseItemViewModel, ISearchItemViewModel
    {
        public SearchItemType ItemType { get; } = SearchItemType.ViewAllButton;

        private string _title;
        private MvxAsyncCommand _viewAllCommand;

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public MvxAsyncCommand ViewAllCommand { set => SetProperty(ref _viewAllCommand, value); }
    }
}
