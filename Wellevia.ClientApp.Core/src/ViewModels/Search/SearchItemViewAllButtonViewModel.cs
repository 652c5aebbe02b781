/*
 * Search list entry for a show-all button. ItemType marks it as ShowAllButton, and both its
 * caption and its async command are set from outside, each change raising a property notification.
 */
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class SearchItemViewAllButtonViewModel: BaseItemViewModel, ISearchItemViewModel
    {
        public SearchItemType ItemType { get; } = SearchItemType.ShowAllButton;

        private string _title;
        private MvxAsyncCommand _viewAllCommand;

        public string Title { get => _title; set => SetProperty(ref _title, value); }

        public MvxAsyncCommand ViewAllCommand { get => _viewAllCommand; set => SetProperty(ref _viewAllCommand, value); }
    }
}
