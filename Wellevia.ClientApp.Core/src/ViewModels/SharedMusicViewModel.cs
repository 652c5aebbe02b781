/*
 * Lists music shared with the user, one page at a time. Prepare takes the content strip id from
 * the navigation link and marks that data must be requested. Each GetItems call fetches a page
 * through the platform API using the current continuation token, turns each item into a view model
 * with the factory, adds those to the strip list, and rebuilds Items from every loaded entry that
 * has an Item. The page's continuation token and _requestData decide whether another page follows.
 */
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class SharedMusicViewModel : BaseLibraryViewModel
    {
        readonly IPlatformInvoke<IUserProfileApi> _contentPlaftorm;
        readonly IContentViewModelFactory _contentViewModelFactory;

        /// <summary>
        /// Holds every page loaded so far; Items is rebuilt from it after each page.
        /// </summary>
        readonly MvxObservableCollection<ContentItemViewModel> _stripItems;
        string _contentStripId;

        public SharedMusicViewModel(IPlatformInvoke<IUserProfileApi> contentPlaftorm, IContentViewModelFactory contentViewModelFactory)
        {
            _contentPlaftorm = contentPlaftorm;
            _contentViewModelFactory = contentViewModelFactory;
            _stripItems = new MvxObservableCollection<ContentItemViewModel>();
        }

        public override string TextHintResource { get; }
            = Localization.Default.GetText("Hint_NoSharedMusic");

        protected override SortMenuType MenuType
            => SortMenuType.Music;

        public override void Prepare(NavLink link)
        {
            base.Prepare(link);

            // The strip id must be the link's id; a missing id throws here rather than failing
            // later when the strip is loaded.
            if (link?.Id == null)
                throw new ArgumentNullException($"Content strip id is not provided.");

            NavLink = link;
            _contentStripId = link.Id.ToString();
            // Marks that items must be requested for the strip just set.
            _requestData = true;
        }

        /// <summary>
        /// Nothing is saved or restored through bundles; the strip id comes only from the link
        /// given to Prepare.
        /// </summary>
        protected override void SaveModelState(IMvxBundle bundle) { }

        protected override void ReloadModelState(IMvxBundle bundle) { }

        // Populates ContentItemViewModels that contain available Music/Playlists 
        void PopulateAvailableItems(IList<ContentItemViewModel> subset = null)
        {
            // With no subset, the whole strip list is filtered.
            var temp = subset ?? _stripItems;

            var availableItems = (from playlist in temp
                                  where playlist.Item != null
                                  select playlist).ToList();

            // ReplaceWith swaps the whole contents of Items at once.
            Items.ReplaceWith(availableItems);
        }

        /// <summary>
        /// Fetches the next page of the music shared with the user and lists what is available.
        /// </summary>
        protected override async Task GetItems()
        {
            // A first page starts the list again.
            if (_viewOptions.ContinuationToken == null)
                _stripItems.Clear();

            // The page may be null; the loop and the token handling below both allow for that.
            var page = await _contentPlaftorm.Invoke(api => api.GetSharedMusicPaged(_contentStripId, _viewOptions));

            foreach (var item in page?.Items ?? new List<StripItemModel>())
            {
                var viewModel = _contentViewModelFactory.Create(item, _navigationService);
                // Items for which the factory returns null are left out of the list.
                if (viewModel != null)
                    _stripItems.Add(viewModel);
            }

            // Items then shows all pages loaded so far, not just the new one.
            PopulateAvailableItems();

            _viewOptions.ContinuationToken = page?.ContinuationToken;
            // Another page is requested only when LoadAllItems is false and the page returned a
            // non-empty token; a null page gives false.
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(page?.ContinuationToken);
        }
    }
}
