
/*
 * Search list entry that only carries a heading title, tagged with ItemType Title so the list can
 * tell it apart.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class SearchItemTitleViewModel: BaseItemViewModel, ISearchItemViewModel
    {
        public SearchItemType ItemType { get; } = SearchItemType.Title;

        private string _title;
        public string Title { get => _title; set => SetProperty(ref _title, value); }
    }
}
