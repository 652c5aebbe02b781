/*
 * Loads the full, paged item list of one content strip and keeps enough state to resume after the
 * view model is rebuilt. Prepare reads the strip id, source type and area from the link and flags
 * that data is wanted. Each GetItems call parses the source type, calls the matching platform API
 * with the saved paging options, and appends the resulting item view models. The continuation
 * token from each page is kept in _viewOptions for the next call. The same three link fields feed
 * TextHintResource and are written to and read back from the saved bundle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using System.Threading;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Full paged list behind one content strip, opened from a ContentStripNavLink and restored
    /// from a saved bundle after the process is recreated.
    /// </summary>
    public class ContentStripAllViewModel : BaseLibraryViewModel
    {
        private const string ArtistSortField = "Artist.Name";
        private const string TitleSortField = "Title";
        private const string OwnerSortField = "Owner.Name";
        /// <summary>
        /// Bundle key for the strip source type. The "_navLinkType" spelling matches the key
        /// ContentStripViewModel puts in its ViewAll navigation parameters.
        /// </summary>
        private const string NavLinkTypeKey = "_navLinkType";
        private const string ContentStripIdKey = "_contentStripId";
        private const string DiscoverAreaKey = "_area";
        /// <summary>
        /// The API wrapper used depends on the source type: edition for RelatedMusic, user profile
        /// for RecentlyPlayed and VisitedPlaylist, and content for every other type.
        /// </summary>
        private readonly IPlatformInvoke<IContentApi> _contentPlaftorm;
        private readonly IPlatformInvoke<IEditionApi> _editionPlaftorm;
        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlaftorm;
        private readonly IContentViewModelFactory _contentViewModelFactory;
        private readonly ILibraryService _libraryService;
        /// <summary>
        /// _contentStripId, _navLinkType and _area are set by Prepare or ReloadModelState, and
        /// GetItems and TextHintResource read them.
        /// </summary>
        private string _contentStripId;
        private string _navLinkType;
        private DiscoverArea _area;
        private IDataLoader _dataLoader;
        /// <summary>
        /// Replaced on every GetItems call, so only the latest request's token source is held.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Created on the first GetItems call and reused for later pages. It is passed to the
        /// factory as the parent strip of each item, while its own Items list stays empty here.
        /// </summary>
        private ContentStripModel _contentStrip;

        public ContentStripAllViewModel(IPlatformInvoke<IContentApi> contentPlatform,
            IPlatformInvoke<IEditionApi> editionPlatform,
            IPlatformInvoke<IUserProfileApi> userProfilePlatform,
            IContentViewModelFactory contentViewModelFactory,
            ILibraryService libraryService)
        {
            _contentPlaftorm = contentPlatform;
            _editionPlaftorm = editionPlatform;
            _userProfilePlaftorm = userProfilePlatform;
            _contentViewModelFactory = contentViewModelFactory;
            _libraryService = libraryService;
        }

        protected override SortMenuType MenuType
        {
            get { return SortMenuType.ContentStripAll; }
        }

        /// <summary>
        /// Resource key for the hint text. It depends on _navLinkType, so reading it before Prepare
        /// or a bundle restore has set that field throws.
        /// </summary>
        public override string TextHintResource
        {
            get
            {
                // With no source type set, the base hint is returned and the parse below is
                // skipped.
                if (string.IsNullOrEmpty(_navLinkType))
                    return base.TextHintResource;

                // The parse ignores case, so "trending" and "Trending" both map to Trending. An
                // unknown name throws ArgumentException rather than reaching the default branch.
                var contentStripType = Enum.Parse(typeof(ContentStripSourceType), _navLinkType, true);
                string key;
                switch (contentStripType)
                {
                    case ContentStripSourceType.RelatedMusic:
                        key = "RelatedMusic";
                        break;
                    case ContentStripSourceType.RecentlyPlayed:
                        key = "RecentlyPlayed";
                        break;
                    case ContentStripSourceType.VisitedPlaylist:
                        key = "RecentPlaylists";
                        break;
                    case ContentStripSourceType.Music:
                        key = "ContentStripAll_Music";
                        break;
                    case ContentStripSourceType.OtherPublisher:
                        key = "ContentStripAll_OtherPublisher";
                        break;
                    case ContentStripSourceType.PublisherBackList:
                        key = "ContentStripAll_PublisherBackList";
                        break;
                    case ContentStripSourceType.PublisherNewest:
                        key = "ContentStripAll_PublisherNewest";
                        break;
                    case ContentStripSourceType.YourPublisher:
                        key = "ContentStripAll_YourPublisher";
                        break;
                    case ContentStripSourceType.Trending:
                        key = "ContentStripAll_Trending";
                        break;
                    case ContentStripSourceType.YourLikes:
                        key = "ContentStripAll_YourLikes";
                        break;
                    case ContentStripSourceType.Library:
                        key = "ContentStripAll_Library";
                        break;
                    case ContentStripSourceType.LibraryStaffPicks:
                        key = "ContentStripAll_StaffPicks";
                        break;
                    case ContentStripSourceType.LibraryNewAdditions:
                        key = "ContentStripAll_NewAdditions";
                        break;
                    // Any ContentStripSourceType with no hint key listed here throws, so a new
                    // source type needs its own case.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return key;
            }
        }

        /// <summary>
        /// The link must be a ContentStripNavLink. Any other NavLink makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override void Prepare(NavLink link)
        {
            // The cast runs before base.Prepare, so a link of the wrong type throws before any
            // field is changed.
            var contentStripLink = (ContentStripNavLink) link;

            base.Prepare(link);
            NavLink = link;
            // A missing Id or SourceType leaves the field null. A null type later sends GetItems
            // to the general content-strip endpoint and makes TextHintResource use the base hint.
            _contentStripId = contentStripLink.Id?.ToString();
            _navLinkType = contentStripLink.SourceType?.ToString();
            _area = contentStripLink.Area ?? DiscoverArea.Other;
            // Marks that a page should be requested. GetItems clears this flag once no further
            // page exists.
            _requestData = true;
        }

        /// <summary>
        /// Fetches the next page of the strip from the source its link names and appends it.
        /// </summary>
        protected override async Task GetItems()
        {
            // The timed source cancels the API request passed its token once the configured
            // timespan elapses.
            _cts = new CancellationTokenSource(Utils.Constants.RequestOptions.CancellationTokenSourceTimespan);
            var token = _cts.Token;
            // The first call starts from a new PageViewModel, and later calls reuse the saved
            // options that carry the previous continuation token.
            var viewOptions = _viewOptions ?? new PageViewModel();
            _contentStrip = _contentStrip ?? new ContentStripModel { ContentStripRef = _contentStripId, Title = NavLink?.Title, Area = _area, Items = new List<StripItemModel>() };

            // A null or empty type becomes null and goes to the default case. An unknown name
            // throws ArgumentException from the case-insensitive parse.
            ContentStripSourceType? sourceType = string.IsNullOrEmpty(_navLinkType)
                ? (ContentStripSourceType?)null
                : (ContentStripSourceType)Enum.Parse(typeof(ContentStripSourceType), _navLinkType, true);

            IEnumerable<BaseItemViewModel> pageItems;
            string continuationToken;
            switch (sourceType)
            {
                case ContentStripSourceType.RelatedMusic:
                {
                    var page = await _editionPlaftorm.Invoke(api => api.GetRelatedPaged(_contentStripId, viewOptions, token));
                    pageItems = page?.Items?.Select(item => (BaseItemViewModel)_contentViewModelFactory.Create(item, _contentStrip, _navigationService));
                    continuationToken = page?.ContinuationToken;
                    break;
                }
                case ContentStripSourceType.RecentlyPlayed:
                {
                    // The user id comes from the current profile. With no profile, null is passed
                    // to the API.
                    var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;
                    var page = await _userProfilePlaftorm.Invoke(api => api.GetRecentlyPlayedPaged(userId, viewOptions, token));
                    // Recently played items are wrapped directly as EditionItemViewModel with
                    // NavigateToLink as the navigation callback, instead of going through the
                    // factory.
                    pageItems = page?.Items?.Select(item => (BaseItemViewModel)new EditionItemViewModel(item, NavigateToLink, _libraryService));
                    continuationToken = page?.ContinuationToken;
                    break;
                }
                case ContentStripSourceType.VisitedPlaylist:
                {
                    var userId = Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile?.UserId;
                    var page = await _userProfilePlaftorm.Invoke(api => api.GetVisitedPlaylistsPaged(userId, viewOptions, token));
                    pageItems = page?.Items?.Select(item => (BaseItemViewModel)_contentViewModelFactory.Create(item, _contentStrip, _navigationService));
                    continuationToken = page?.ContinuationToken;
                    break;
                }
                // Covers a null source type and every named type not handled above, such as Music,
                // Trending or Library, all served by the content-strip endpoint.
                default:
                {
                    var page = await _contentPlaftorm.Invoke(api => api.GetContentStripPaged(_contentStripId, viewOptions, token));
                    pageItems = page?.Items?.Select(item => (BaseItemViewModel)_contentViewModelFactory.Create(item, _contentStrip, _navigationService));
                    continuationToken = page?.ContinuationToken;
                    break;
                }
            }

            // ToList materialises the deferred projection, so all view models for the page are
            // built before they are appended in one AddRange.
            Items.AddRange((pageItems ?? Enumerable.Empty<BaseItemViewModel>()).ToList());

            // Storing the token in the reused options makes the next GetItems call fetch the
            // following page.
            viewOptions.ContinuationToken = continuationToken;
            _viewOptions = viewOptions;
            // For example, a page returning token "abc" with LoadAllItems false leaves
            // _requestData true. A null or empty token, or LoadAllItems true, sets it false.
            _requestData = !LoadAllItems && !string.IsNullOrEmpty(continuationToken);
            // Items changed through AddRange, so the derived count is announced separately.
            RaisePropertyChanged(nameof(ItemsCount));
        }


        protected override void SaveModelState(IMvxBundle bundle)
        {
            // The type and id may be null if the link lacked them, and null is stored as is.
            bundle.Data[NavLinkTypeKey] = _navLinkType;
            bundle.Data[ContentStripIdKey] = _contentStripId;
            // The area is stored as its enum name so that ReloadModelState can parse it back with
            // Enum.Parse.
            bundle.Data[DiscoverAreaKey] = _area.ToString();
        }

        /// <summary>
        /// Any loader and cancellation source from before are dropped, so loading starts fresh
        /// after a restore. Keys missing from the bundle leave their fields as they were.
        /// </summary>
        protected override void ReloadModelState(IMvxBundle bundle)
        {
            _dataLoader = null;
            _cts = null;

            if (bundle.Data != null)
            {
                if (bundle.Data.TryGetValue(NavLinkTypeKey, out var navLinkType))
                    this._navLinkType = navLinkType;

                if (bundle.Data.TryGetValue(ContentStripIdKey, out var contentStripId))
                    this._contentStripId = contentStripId;

                if (bundle.Data.TryGetValue(DiscoverAreaKey, out var area))
                    this._area = (DiscoverArea) Enum.Parse(typeof(DiscoverArea), area);
            }
        }
    }
}
