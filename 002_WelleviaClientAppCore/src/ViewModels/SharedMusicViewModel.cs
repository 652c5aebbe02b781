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
using Wellevia.ClientApp.Core.Storage;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using static Wellevia.ClientApp.Core.ContextIcons;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class SharedMusicViewModel : BaseLibraryViewModel
    {
        readonly IPlatformInvoke<IUserProfileApi> _contentPlaftorm;
        readonly IContentViewModelFactory _contentViewModelFactory;

        readonly MvxObservableCollection<ContentItemViewModel> _stripItems;
        string _contentStripId;

        public string TextHintResource { get; }
            = LocalizationKeys.Hint_NoSharedMusic.Localize();

        protected override SortMenuType MenuType
            => SortMenuType.SharedMusicSortMenu;

        public override void Prepare(NavLink link)
        {
            base.Prepare(link);

            // The strip id must be in the link parameters; a missing key throws here rather than
            // failing later when the strip is loaded.
            if (!link.Parameters.ContainsKey(GetName(x => Keys.ContentStripId, false)))
                throw new ArgumentNullException($"Content strip id is not provided.");

            _contentStripId = link.Parameters[GetName(x => Keys.ContentStripId, false)];
        }

        /// <summary>
        /// State is not kept in the bundle; this override replaces the base save so none of its
        /// fields are stored for this screen.
        /// </summary>
        protected override void SaveModelState(IMvxBundle bundle) { }

        protected override void ReloadModelState(IMvxBundle bundle) { }

        // Populates ContentItemViewModels that contain available Music/Playlists 
        void PopulateAvailableItems(IList<ContentItemViewModel> subset = null)
        {
            // With no subset given, the whole current paged result is used; a subset narrows the
            // refresh to those items.
            var temp = subset ?? _pagedResult.Result.PagingResult;

            // Only items with non-null available content are kept; the available list is fully
            // replaced, never appended to.
            var availableItems = (from playlist in temp
                                  where playlist.AvailableContent != null
                                  select playlist).ToList();

            _availableItems.ReplaceWith(availableItems);
        }
    }
}
