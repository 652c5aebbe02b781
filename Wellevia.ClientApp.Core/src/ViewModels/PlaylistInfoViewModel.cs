/*
 * Backs one playlist row, built either from a full playlist or from a search result. Both
 * constructors reduce their input to the same values and pass them to Populate. Populate creates
 * the owner and follow commands, then fills the texts, select command and saved state only when
 * the item has a usable link. It is async void: the code before the library check runs in the
 * constructor, while IsSaved, IsOwner and OwnerName are set later when that check finishes. The
 * follow toggle also serves as the row's library button.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class PlaylistInfoViewModel : BaseItemViewModel, ISearchItemViewModel
    {
        private readonly ILibraryService _libraryService;

        /// <summary>
        /// Set only from a full playlist; rows from search results keep 0, so their Followers text
        /// is empty.
        /// </summary>
        private int _followers;
        private string _title;
        private string _description;
        private string _ownerFullName;
        private string _ownerLogo;
        private string _cover;
        /// <summary>
        /// Stored only when the playlist's link parses, together with SelectCommand.
        /// </summary>
        private Func<NavLink, Task> _navigateHandler;

        public PlaylistInfoViewModel(PlaylistModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            _libraryService = libraryService;

            // A playlist without an owner reference stands in as its own owner entry.
            var publisher = new EntityLink<string>
            {
                Id = item.OwnerProfileRef ?? item.Id,
                Name = item.OwnerName ?? item.Title
            };

            _followers = item.Followers;

            // Without an owner logo the playlist cover is used both as the owner image and as the
            // cover.
            Populate(item.Link, item.Title, item.Description, publisher, item.OwnerType, item.Cover, item.OwnerLogo ?? item.Cover, navigateHandler);
        }

        public PlaylistInfoViewModel(PlaylistSearchViewModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            _libraryService = libraryService;
            // A result without a playlist id gets no link, so Populate stops after making the
            // commands; a missing owner becomes an empty link, so the owner command does nothing.
            var link = item.PlaylistId == null ? null : new LinkModel { LinkType = LinkType.Playlist, ResourceRef = item.PlaylistId };
            Populate(link, item.Title, item.Description, item.Owner ?? new EntityLink<string>(), item.OwnerType, item.CoverImage, item.OwnerImage, navigateHandler);
        }

        public IMvxCommand ShowPlaylistOwnerCommand { get; set; }

        public IMvxCommand AddToPlaylistCommand { get; set; }

        public string Cover
        {
            get => _cover;
            set => SetProperty(ref _cover, value);
        }

        public string HeaderCover {
            get;
            private set;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string OwnerName
        {
            get => _ownerFullName;
            set => SetProperty(ref _ownerFullName, value);
        }

        public string OwnerLogo
        {
            get => _ownerLogo;
            set => SetProperty(ref _ownerLogo, value);
        }

        /// <summary>
        /// Set in Populate once the library check has finished.
        /// </summary>
        public bool IsOwner
        {
            private set;
            get;
        }

        /// <summary>
        /// The playlist's own link, set once the item's link could be read.
        /// </summary>
        public NavLink ParsedLink { get; private set; }

        /// <summary>
        /// Zero gives an empty text, one gives "1 follower", and five gives "5 followers".
        /// </summary>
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

        /// <summary>
        /// Whether the row shows the playlist's image beside its texts.
        /// </summary>
        public bool HasImage { get; set; }

        public SearchItemType ItemType => SearchItemType.PlaylistItem;

        /// <summary>
        /// Hides the library button on the user's own playlists; Populate raises this change once
        /// IsOwner is known for a signed-in user.
        /// </summary>
        public override bool IsSaveToLibraryVisible => !IsOwner;

        /// <summary>
        /// The two commands are created before any early return, so they exist even for a row with
        /// no usable link.
        /// </summary>
        private async void Populate(LinkModel link, string title, string description, EntityLink<string> owner, PlaylistOwnerType ownerType, AssetModel coverImage, AssetModel ownerImage, Func<NavLink, Task> navigateHandler)
        {
            ShowPlaylistOwnerCommand = new MvxAsyncCommand(async () =>
            {
                // The owner link is built when the command runs; without an owner id nothing
                // happens.
                NavLink ownerLink = owner.Id == null ? null : new NavLink(owner.Id, OwnerLinkType(ownerType), owner.Name);
                if (ownerLink != null)
                {
                    await navigateHandler(ownerLink);
                }
            });

            AddToPlaylistCommand = new MvxAsyncCommand(async () =>
            {
                // Link is set only when it parses; the toggle is a no-op without it. A playlist is
                // kept in the library by following it.
                if (Link != null)
                {
                    // IsSaved flips only when the service reports a change, but the change is
                    // raised either way so the view shows the current state.
                    var isChanged = IsSaved
                        ? await _libraryService.UnfollowPlaylist(Link)
                        : await _libraryService.FollowPlaylist(Link);

                    if (isChanged)
                    {
                        IsSaved = !IsSaved;
                    }

                    RaisePropertyChanged(() => IsSaved);
                }
            });
            // The row's library button follows or unfollows the playlist.
            LibrarySaveToggleCommand = (IMvxAsyncCommand)AddToPlaylistCommand;

            if (link is null)
            {
                return;
            }

            // An empty resource reference gives no link, so the row keeps no texts and no
            // SelectCommand.
            ParsedLink = string.IsNullOrEmpty(link.ResourceRef) ? null : new NavLink(link.ResourceRef, LinkType.Playlist, title);

            if (ParsedLink is null)
            {
                return;
            }

            _navigateHandler = navigateHandler;
            SelectCommand = new MvxAsyncCommand(() => _navigateHandler(ParsedLink));

            Link = link;
            ItemId = link.ResourceRef;

            Title = title;
            Description = description;
            OwnerLogo = ownerImage?.Url;
            Cover = coverImage?.Url;

            // Everything after this await runs later, when the library check returns; the commands
            // are already usable before then.
            IsSaved = await _libraryService.CheckIsInLibrary(link);

            var userId = userProfileManager.Profile?.UserId;
            if (userId != null)
            {
                // Ownership is a user owner whose id is this user's.
                IsOwner = ownerType == PlaylistOwnerType.User && owner.Id == userId;
                // The user's own playlists show "You" as the owner name.
                OwnerName = IsOwner ? "You" : owner.Name;
                RaisePropertyChanged(nameof(IsSaveToLibraryVisible));

                return;
            }

            // no account, so it is not owner
            IsOwner = false;
            OwnerName = owner.Name;
        }

        /// <summary>
        /// Publisher and artist owners open their pages; any other owner type opens a user link.
        /// </summary>
        private static LinkType OwnerLinkType(PlaylistOwnerType ownerType)
        {
            switch (ownerType)
            {
                case PlaylistOwnerType.Publisher:
                    return LinkType.Publisher;
                case PlaylistOwnerType.Artist:
                    return LinkType.Artist;
                default:
                    return LinkType.User;
            }
        }
    }
}
