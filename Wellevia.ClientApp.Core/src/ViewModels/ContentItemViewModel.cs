/*
 * Turns one item model from a content strip into display fields, and offers commands that open the
 * item's own page, its publisher, its artist or its playlist owner. The constructor checks its
 * dependencies and creates the commands, then maps the model by its type. Offline items and
 * playlists are first copied into a new StripItemModel, and every path ends in Populate, which
 * sets the privately settable display properties. Navigation handlers that run as async void catch
 * and log navigation errors themselves, while OpenItem returns its task to the async command.
 * Equality and hashing use only Id and link type.
 */
using Akavache;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using System;
using System.Collections.Generic;
using System.Text;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using System.Linq;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public partial class ContentItemViewModel : BaseItemViewModel, IContentItemViewModel, ICommonContentItemViewModel, IEquatable<ContentItemViewModel>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly ILibraryService _libraryService;
        private readonly ItemModel _itemModel;
        private readonly ContentStripModel _contentStripModel;
        private readonly Lazy<IUploadService> _uploadServiceLazy;
        /// <summary>
        /// Keeps the whole owner logo asset, while OwnerLogo exposes just its URL.
        /// </summary>
        private AssetModel _ownerLogo;
        private bool _isSaveToLibraryVisible;
        private IMvxCommand _showPublisherCommand;
        private IMvxCommand _showPlaylistOwnerCommand;

        public ContentItemViewModel(ItemModel itemModel, ContentStripModel contentStripModel, IMvxNavigationService navigationService, ILibraryService libraryService)
        {
            // A null dependency throws ArgumentNullException before any mapping takes place.
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _libraryService = libraryService ?? throw new ArgumentNullException(nameof(libraryService));
            _itemModel = itemModel ?? throw new ArgumentNullException(nameof(itemModel));
            _contentStripModel = contentStripModel ?? throw new ArgumentNullException(nameof(contentStripModel));

            // The commands exist for every model type; each handler inspects the model when it
            // runs and simply returns when there is no target.
            ShowPublisherCommand = new MvxCommand(HandleShowPublisherCommand);
            ShowPlaylistOwnerCommand = new MvxCommand(HandleShowPlaylistOwnerCommand);
            ShowArtistCommand = new MvxCommand(HandleShowArtistCommand);
            SelectCommand = new MvxAsyncCommand(OpenItem);

            // Type patterns are tried in order, so a model that matches more than one case takes
            // the first mapping; any other ItemModel goes straight to Populate and leaves the
            // strip-only fields null.
            switch (itemModel)
            {
                case OfflineItemModel offlineItemModel:
                    MapFromOfflineItem(offlineItemModel);
                    break;
                case PlaylistModel playlistModel:
                    MapFromPlaylist(playlistModel);
                    break;
                case StripItemModel stripItemModel:
                    MapFromStripItem(stripItemModel);
                    break;
                default:
                    Populate(itemModel);
                    break;
            }
        }

        /// <summary>
        /// Set in Populate; for playlists it is PlaylistRef when present, else the playlist's Id.
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// The model this item was built from.
        /// </summary>
        public ItemModel Item => _itemModel;

        /// <summary>
        /// The strip that holds this item.
        /// </summary>
        public ContentStripModel ContentStrip => _contentStripModel;

        /// <summary>
        /// Mirrors Header, so it follows the header fallback rules in Populate.
        /// </summary>
        public string Title => Header;
        public string Artist { get; private set; }
        public string Creator { get; private set; }
        public string Header { get; private set; }

        public string Sub { get; private set; }
        public string Publisher { get; private set; }

        public string Genre { get; private set; }
        public string Opus { get; private set; }
        public bool IsOwner { get; private set; }

        /// <summary>
        /// Holds at most two icons, and stays null when the source lists none.
        /// </summary>
        public IList<InstrumentationModel> InstrumentationIcons { get; private set; }

        public string Cover { get; private set; }

        public string HeaderCover { get; private set; }

        public string OwnerLogo { get; private set; }

        public string Info { get; private set; }

        public bool HasMultiInstruments { get; private set; }

        public bool IsIpRestricted { get; private set; }

        /// <summary>
        /// Whether the item's cell shows it as playing.
        /// </summary>
        public bool IsPlaying { get; set; }

        /// <summary>
        /// The setter is public, so replacing the command changes what a bound view runs.
        /// </summary>
        public IMvxCommand ShowPublisherCommand
        {
            get => _showPublisherCommand;
            set => _showPublisherCommand = value;
        }

        public IMvxCommand ShowPlaylistOwnerCommand
        {
            get => _showPlaylistOwnerCommand;
            set => _showPlaylistOwnerCommand = value;
        }

        public IMvxCommand ShowArtistCommand { get; set; }

        /// <summary>
        /// Offered for items that link somewhere and are not restricted.
        /// </summary>
        public override bool IsSaveToLibraryVisible => Link != null && !IsIpRestricted;

        /// <summary>
        /// Opens the publisher page of the item. async void, so exceptions are caught and logged
        /// here, because nothing awaits this method.
        /// </summary>
        private async void HandleShowPublisherCommand()
        {
            try
            {
                // _itemModel is the constructor's original model, not the StripItemModel that the
                // map methods build, so a publisher is found only when the original model is
                // itself a StripItemModel.
                PublisherLink publisher = (_itemModel as StripItemModel)?.Publisher;
                if (string.IsNullOrEmpty(publisher?.Id))
                    return;

                // The publisher's name becomes the NavLink title of the page that opens.
                await _navigationService.Navigate<PublisherViewModel, NavLink>(new NavLink(publisher.Id, LinkType.Publisher, publisher.Name));
            }
            catch (Exception exceptionObj)
            {
                LogError("HandleShowPublisherCommand", exceptionObj.Message, exceptionObj);
            }
        }

        private async void HandleShowPlaylistOwnerCommand()
        {
            string itemModelJson = JsonConvert.SerializeObject(_itemModel);
            base.LogDebug("HandleShowPlaylistOwnerCommand", new StringBuilder().Append("value : ").Append(itemModelJson).ToString());
            // The owner is a publisher or an artist; other owners have no page of their own.
            PlaylistModel playlist = _itemModel as PlaylistModel;
            // Returns before the try when the model is not a playlist or has no owner reference.
            if (string.IsNullOrEmpty(playlist?.OwnerProfileRef))
                return;

            try
            {
                // The owner's name is passed as the title of the page that opens.
                if (playlist.OwnerType == PlaylistOwnerType.Publisher)
                    await _navigationService.Navigate<PublisherViewModel, NavLink>(new NavLink(playlist.OwnerProfileRef, LinkType.Publisher, playlist.OwnerName));
                else if (playlist.OwnerType == PlaylistOwnerType.Artist)
                    await _navigationService.Navigate<ArtistViewModel, NavLink>(new NavLink(playlist.OwnerProfileRef, LinkType.Artist, playlist.OwnerName));
            }
            catch (Exception exceptionObj)
            {
                LogError("HandleShowPlaylistOwnerCommand", exceptionObj.Message, exceptionObj);
            }
        }

        /// <summary>
        /// Opens the artist page of the item, with errors logged under this method's name.
        /// </summary>
        private async void HandleShowArtistCommand()
        {
            try
            {
                // As with the publisher, only an original StripItemModel can supply an artist
                // here.
                ArtistLink artist = (_itemModel as StripItemModel)?.Artist;
                if (string.IsNullOrEmpty(artist?.Id))
                    return;

                await _navigationService.Navigate<ArtistViewModel, NavLink>(new NavLink(artist.Id, LinkType.Artist, artist.Name));
            }
            catch (Exception exceptionObj)
            {
                LogError("HandleShowArtistCommand", exceptionObj.Message, exceptionObj);
            }
        }

        /// <summary>
        /// Opens the item's own page: a work title or edition, a playlist, an artist or a
        /// publisher. Other items have no page.
        /// </summary>
        private Task OpenItem()
        {
            // Prefers the link's resource reference and falls back to Id; a playlist always
            // reaches here with a link, since MapFromPlaylist builds one when it is missing.
            return _navigationService.NavigateToLink(new NavLink(Link?.ResourceRef ?? Id, Type, Header));
        }

        private void Populate(ItemModel itemModel)
        {
            // Id and ItemId both take the model id.
            Id = itemModel.Id;
            ItemId = itemModel.Id;
            Link = itemModel.Link;
            // Type changes only when there is a link, otherwise it keeps its current value.
            if (itemModel.Link != null)
            {
                Type = itemModel.Link.LinkType;
            }
            // Strip items carry the display fields; other items have only id, cover and link.
            StripItemModel stripItem = itemModel as StripItemModel;
            string itemModelJson = JsonConvert.SerializeObject(itemModel);
            base.LogDebug("Populate", new StringBuilder().Append("itemModel=").Append(itemModelJson)
                .ToString());
            base.LogDebug("Populate", new StringBuilder().Append("itemModel.Link?.LinkType = ").Append(itemModel.Link?.LinkType).ToString());
            // Must be set before Header, which reads Artist.
            Artist = stripItem?.Artist?.Name;
            Creator = stripItem?.OwnerName;
            // Publisher items show the artist as the header when it is not blank; otherwise the
            // strip header is used, then the sub title.
            Header = (((!string.IsNullOrWhiteSpace(Artist)) && Type == LinkType.Publisher) ? Artist : (stripItem?.Header ?? stripItem?.SubTitle));
            // Falls back to SubTitle as well, so with neither Header nor Sub set, the same
            // SubTitle shows as both header and sub.
            Sub = stripItem?.Sub ?? stripItem?.SubTitle;
            Publisher = stripItem?.Publisher?.Name;
            // For example, ["Jazz", "Blues"] gives "Jazz, Blues"; a null or empty list gives a
            // null Genre.
            Genre = (stripItem?.Genre != null && stripItem.Genre.Count > 0) ? string.Join(", ", stripItem.Genre) : null;
            Opus = stripItem?.Opus;
            // Artist items never show an opus.
            if (base.Type == LinkType.Artist)
            {
                Opus = null;
            }
            // A model that is not a strip item counts as unrestricted and single-instrument.
            IsIpRestricted = stripItem?.IsIpRestricted ?? false;
            HasMultiInstruments = stripItem?.HasMultiInstruments ?? false;
            string iconsJson = JsonConvert.SerializeObject(stripItem?.InstrumentationIcons);
            base.LogDebug("Populate", new StringBuilder().Append("header=").Append(Header).Append("itemModel.InstrumentationIcons=").Append(iconsJson)
                .ToString());
            if (stripItem?.InstrumentationIcons != null && stripItem.InstrumentationIcons.Count > 0)
            {
                // Each icon string is wrapped in an InstrumentationModel with a null second
                // argument.
                InstrumentationIcons = stripItem.InstrumentationIcons.Select(icon => new InstrumentationModel(icon, null)).ToList();
                if (InstrumentationIcons != null && InstrumentationIcons?.Count > 2)
                {
                    // Example: three icons keep the first two and force HasMultiInstruments to
                    // true; exactly two are kept as they are.
                    InstrumentationIcons = InstrumentationIcons.Take(2).ToList();
                    HasMultiInstruments = true;
                }
            }
            // The cover also serves as the header cover, since items carry only one image.
            Cover = itemModel.Cover?.Url;
            HeaderCover = itemModel.Cover?.Url;
            _ownerLogo = stripItem?.OwnerLogo;
            OwnerLogo = stripItem?.OwnerLogo?.Url;
            // Info shows the instrumentation text of the strip item.
            Info = stripItem?.Instrumentation;
            base.LogDebug("Populate", $"cover = {Cover}");
        }

        /// <summary>
        /// Rebuilds a strip item from offline data so Populate applies the same rules offline.
        /// </summary>
        private void MapFromOfflineItem(OfflineItemModel offlineItemModel)
        {
            // KdaStoreItem must be non-null, because its fields are read without checks.
            KdaStoreItem storeItem = offlineItemModel.KdaStoreItem;
            StripItemModel itemModel = new StripItemModel();
            itemModel.Id = offlineItemModel.Id;
            itemModel.Type = offlineItemModel.Type;
            itemModel.Access = offlineItemModel.Access;
            itemModel.Link = offlineItemModel.Link;
            itemModel.Header = storeItem.Title;
            // An offline artist has only a name, and no id.
            itemModel.Artist = storeItem.Artist != null ? new ArtistLink { Name = storeItem.Artist } : null;
            itemModel.Publisher = storeItem.Publisher != null ? new PublisherLink { Id = storeItem.PublisherId, Name = storeItem.Publisher } : null;
            // One stored genre becomes a single-element list, and an empty one becomes an empty
            // list, which Populate turns into a null Genre.
            itemModel.Genre = string.IsNullOrEmpty(storeItem.Genre) ? new List<string>() : new List<string> { storeItem.Genre };
            itemModel.Opus = storeItem.Opus;
            itemModel.Instrumentation = storeItem.Instrumentation;
            // The stored icons are one comma separated string.
            itemModel.InstrumentationIcons = string.IsNullOrEmpty(storeItem.InstrumentationIcons)
                ? new List<string>()
                : storeItem.InstrumentationIcons.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(icon => icon.Trim()).ToList();
            // An asset is created only when it has a URI; otherwise it stays null so the image
            // fallbacks apply.
            itemModel.Cover = offlineItemModel.Cover ?? (storeItem.Cover != null ? new AssetModel { Url = storeItem.Cover } : null);
            Populate(itemModel);
        }

        /// <summary>
        /// A playlist has one cover, and its owner stands in the creator and owner logo fields.
        /// </summary>
        private void MapFromPlaylist(PlaylistModel playlistModel)
        {
            StripItemModel itemModel = new StripItemModel();
            // PlaylistRef takes precedence over Id, both here and in the link built below.
            itemModel.Id = playlistModel.PlaylistRef ?? playlistModel.Id;
            itemModel.Type = playlistModel.Type;
            itemModel.Access = playlistModel.Access;
            // A built playlist link makes Populate set Type to Playlist and gives OpenItem a
            // target.
            itemModel.Link = playlistModel.Link ?? new LinkModel { LinkType = LinkType.Playlist, ResourceRef = playlistModel.PlaylistRef ?? playlistModel.Id };
            itemModel.Header = playlistModel.Title;
            // The playlist description is shown as the sub title.
            itemModel.Sub = playlistModel.Description;
            itemModel.OwnerName = playlistModel.OwnerName;
            itemModel.OwnerLogo = playlistModel.OwnerLogo;
            itemModel.Followers = playlistModel.Followers;
            itemModel.Cover = playlistModel.Cover;
            Populate(itemModel);
            // Only a playlist owned by a user sets IsOwner, and every other mapping leaves it
            // false.
            IsOwner = playlistModel.OwnerType == PlaylistOwnerType.User;
        }

        private void MapFromStripItem(StripItemModel stripItemModel)
        {
            // A strip item already has every field Populate reads, so it needs no conversion.
            Populate(stripItemModel);
        }

        /// <summary>
        /// Two items are the same entry when they have the same id and link type.
        /// </summary>
        public bool Equals(ContentItemViewModel other)
        {
            if (other is null)
                return false;

            // Example: two instances with Id "a" and Type Playlist are equal even when their
            // headers differ, and two null Ids match when the types match.
            return ReferenceEquals(this, other) || (Id == other.Id && Type == other.Type);
        }

        public override bool Equals(object obj) => Equals(obj as ContentItemViewModel);

        /// <summary>
        /// Hashes the same two fields that Equals compares, so equal items share a hash; both are
        /// set only during construction.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Id, Type);
    }
}
