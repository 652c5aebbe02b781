
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Popup showing a title in the header and a body text. Both are fixed when the popup is
    /// constructed.
    /// </summary>
    public class DescriptionViewModel : BasePopupViewModel
    {
        public DescriptionViewModel(string title, string description)
        {
            TitleHeader = title;
            Description = description;
            Fbio = new FullBiography(title);
            SearchCommand = new MvxAsyncCommand<SearchArgs>(SearchAsync);
        }

        public string TitleHeader { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The text as a full biography: what its discover-more link searches for.
        /// </summary>
        public FullBiography Fbio { get; }

        /// <summary>
        /// The text (and address) of the link that searches for more of the subject.
        /// </summary>
        public string DiscoverMoreText => $"{AppResource.Discover} {Fbio.DiscoverMore}";

        /// <summary>
        /// Opens the search screen on a free-text search for the arguments' search string.
        /// </summary>
        public IMvxAsyncCommand<SearchArgs> SearchCommand { get; }

        private async System.Threading.Tasks.Task SearchAsync(SearchArgs args)
        {
            var search = (SearchExViewModel)Mvx.IoCProvider.IoCConstruct(typeof(SearchExViewModel));
            await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(search);
            search.Option = SearchOption.FreeText;
            search.FreeTextSearch.FreeTextString = args?.SearchString;
        }
    }
}
