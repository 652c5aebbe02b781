using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.Utils.Http;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Artists;
using Wellevia.Platform.Contracts.Landings;
using Wellevia.Platform.Contracts.Preview;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Publishers;
using Wellevia.Platform.Contracts.Searches;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Playlist card for lists and search results; both constructors reduce their source to the
    /// same Populate call.
    /// </summary>
    public class PlaylistInfoViewModel : BaseItemViewModel, ISearchItemViewModel
    {
        private readonly ILibraryService _libraryService;

        private int _followers;
        private string _title;
        private string _description;
        private string _ownerFullName;
        private string _ownerLogo;
        private string _cover;
        private Func<NavLink, Task> _navigateHandler;

        public PlaylistInfoViewModel(PlaylistModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            _libraryService = libraryService;

            // A playlist model has no owner link, so the playlist's own path stands in as the
            // owner entry.
            var publisher = new EntityLink<string>
            {
                Url = $"/playlists/{item.Id}",
                Id = item.Id,
                Title = item.Title
            };

            // The playlist cover is used both as the owner image and as the cover.
            Populate(item.Link, item.Title, item.MoreDetails, publisher, item.CoverImage, item.CoverImage, navigateHandler);
        }

        public PlaylistInfoViewModel(PlaylistSearchViewModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            _libraryService = libraryService;
            Populate(item.Link, item.Title, item.Description, item.Publisher, item.PublisherImage, item.Image, navigateHandler);
        }

        public IMvxCommand ShowPlaylistOwnerCommand { get; set; }

        public IMvxCommand AddToPlaylistCommand { get; set; }

        public string Cover
        {
            get => _cover;
            set => RaiseAndSetIfChanged(ref _cover, value);
        }

        public string HeaderCover {
            get;
            private set;
        }

        public string Title
        {
            get => _title;
            set => RaiseAndSetIfChanged(ref _title, value);
        }

        public string Description
        {
            get => _description;
            set => RaiseAndSetIfChanged(ref _description, value);
        }

        public string OwnerName
        {
            get => _ownerFullName;
            set => RaiseAndSetIfChanged(ref _ownerFullName, value);
        }

        public string OwnerLogo
        {
            get => _ownerLogo;
            set => RaiseAndSetIfChanged(ref _ownerLogo, value);
        }

        public bool IsOwner
        {
            private set;
            get;
        }

        public string Followers
        {
            get
            {
                if (_followers == 0)
                {
                    return string.Empty;
                }

                return _followers > 1 ? $"{_followers} followers" : "1 follower";
            }
        }

        public SearchItemType ItemType => SearchItemType.Playlist;

        public override bool IsSaveToLibraryVisible => !IsOwner;

        /// <summary>
        /// async void called from constructors, so the fields below fill in after construction and
        /// its exceptions are not observed by callers.
        /// </summary>
        private async void Populate(LinkModel link, string title, string description, EntityLink<string> owner, AssetModel coverImage, AssetModel ownerImage, Func<NavLink, Task> navigateHandler)
        {
            // Commands are created before the early returns, so they exist even when the link
            // cannot be parsed.
            ShowPlaylistOwnerCommand = new MvxAsyncCommand(async () =>
            {
                NavLink ownerLink = ParserUtil.Parse(owner.Url);
                if (ownerLink != null)
                {
                    await navigateHandler(ownerLink);
                }
            });

            AddToPlaylistCommand = new MvxAsyncCommand(async () =>
            {
                // Id is set only when the link parses; the toggle is a no-op for playlists not in
                // the library.
                PlaylistModel item = await _libraryService.GetPlaylistAsync(Id);

                if (item != null)
                {
                    item.LabelModel.IsSelected = !item.LabelModel.IsSelected;

                    await _libraryService.UpdateAsync(item);

                    RaisePropertyChanged(() => IsSelected);
                }
            });

            // With no link or an unparseable one, title, cover, owner and selection stay unset.
            if (link is null)
            {
                return;
            }

            ParsedLink = ParserUtil.Parse(link.Id);

            if (ParsedLink is null)
            {
                return;
            }

            _navigateHandler = navigateHandler;

            Id = ParsedLink.Id;

            Title = title;
            Description = description;
            CheckAvatarAsProperty(ownerImage, o => OwnerLogo = o);
            CheckAvatarAsField(coverImage, o => Cover = o);

            PlaylistModel existing = await _libraryService.GetPlaylistAsync(ParsedLink.Id);

            SetSelected(existing?.LabelModel?.IsSelected ?? false);

            if (_accountService.CurrentAccount != null)
            {
                // Ownership is inferred from the owner URL containing this user's profile
                // playlists path, compared in lower case.
                IsOwner = owner.Url.ToLower().Contains($"/profiles/{_accountService.CurrentAccount?.UserId}/playlists");
                OwnerName = IsOwner ? "You" : owner.Title;

                return;
            }

            // no account, so it is not owner
            IsOwner = false;
            OwnerName = owner.Title;
        }
    }
}
