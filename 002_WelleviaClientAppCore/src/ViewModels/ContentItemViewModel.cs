using Akavache;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.AddToPlaylist;
using Wellevia.ClientApp.Core.Models.MyLibrary;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.Models;
using System;
using System.Collections.Generic;
using System.Text;
using Wellevia.Shared.Extensions;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using System.Linq;
using Wellevia.ClientApp.Core.ViewModels.Menu.Factory;
using Wellevia.ClientApp.Core.ViewModels.Stacks;
using Wellevia.ClientApp.Core.ViewModels.Shared.Navigation;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public partial class ContentItemViewModel : BaseItemViewModel, IContentItemViewModel, ICommonContentItemViewModel, IEquatable<ContentItemViewModel>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly ILibraryService _libraryService;
        private readonly ItemModel _itemModel;
        private readonly ContentStripModel _contentStripModel;
        private readonly Lazy<IUploadService> _uploadServiceLazy;
        private AssetModel _ownerLogo;
        private bool _isSaveToLibraryVisible;
        private IMvxCommand _showPublisherCommand;
        private IMvxCommand _showPlaylistOwnerCommand;

        /// <summary>
        /// All four arguments are required; each null throws ArgumentNullException before any field
        /// is populated.
        /// </summary>
        public ContentItemViewModel(ItemModel itemModel, ContentStripModel contentStripModel, IMvxNavigationService navigationService, ILibraryService libraryService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _libraryService = libraryService ?? throw new ArgumentNullException(nameof(libraryService));
            _itemModel = itemModel ?? throw new ArgumentNullException(nameof(itemModel));
            _contentStripModel = contentStripModel ?? throw new ArgumentNullException(nameof(contentStripModel));

            Populate(itemModel);
        }

        public string Id { get; private set; }
        public string Artist { get; private set; }
        public string Creator { get; private set; }
        public string Header { get; private set; }

        public string Sub { get; private set; }
        public string Publisher { get; private set; }

        public string Genre { get; private set; }
        public string Opus { get; private set; }
        public bool IsOwner { get; private set; }

        public IList<InstrumentationModel> InstrumentationIcons { get; private set; }

        public string Cover { get; private set; }

        public string HeaderCover { get; private set; }

        public string OwnerLogo { get; private set; }

        public string Info { get; private set; }

        public bool HasMultiInstruments { get; private set; }

        public bool IsIpRestricted { get; private set; }

        public IMvxCommand ShowPublisherCommand
        {
            set => _showPublisherCommand = value;
        }

        public IMvxCommand ShowPlaylistOwnerCommand
        {
            set => _showPlaylistOwnerCommand = value;
        }

        public override bool IsSaveToLibraryVisible { get; }

        /// <summary>
        /// Builds a one-section context menu whose only entry is "Add to Playlist" and opens it.
        /// async void, so exceptions are caught and logged here, because nothing awaits this
        /// method.
        /// </summary>
        private async void HandleShowPublisherCommand()
        {
            try
            {
                // The strip item wraps only _itemModel; every other argument is left null or
                // default.
                ContentStripItemModel stripItemModel = new ContentStripItemModel((bool?)null, (string)null, (double?)null, (int?)null, _itemModel, default(string), hasMultiInstruments: false, default(string), (double?)null, (VisualAssetDescriptor)null, (bool?)null, (double?)null, (string)null);
                NavigationPage menuParameters = new NavigationPage();
                InstrumentsSection section = new InstrumentsSection();
                section.AddInstrumentsItem(new StripContextMenuItem(stripItemModel, "Add to Playlist", () => CanAddToPlaylist(stripItemModel), null));
                menuParameters.AddSection(section);
                await _navigationService.Navigate(new NavLink(NavPath.Menu, new MenuViewModelParameters(this, menuParameters)));
            }
            catch (Exception exceptionObj)
            {
                LogError("HandleShowPlaylistOwnerCommand", exceptionObj.Message, exceptionObj);
            }
        }

        /// <summary>
        /// Sends the owner page the id, cover, owner logo and header transition; a
        /// FirstPageHighlight item also hides the header and the player bar.
        /// </summary>
        private void HandleShowPlaylistOwnerCommand()
        {
            ItemModel value = _itemModel;
            string value2 = JsonConvert.SerializeObject(value);
            base.LogDebug("HandleShowPlaylistOwnerCommand", new StringBuilder().Append("value : ").Append(value2).ToString());
            // A null Cover or OwnerLogo becomes a null descriptor. Header is dereferenced without
            // a null check.
            PlaylistOwnerHeaders playlistOwnerHeaders = new PlaylistOwnerHeaders(LinkType.FeaturedPlaylist.ToString(), Id, Cover?.ToAssetDescriptor(ImageType.Cover), OwnerLogo?.ToAssetDescriptor(ImageType.Cover), Header.ToTransitionDescriptorUsingId());
            NavigationParameters navigationParameters = new NavigationParameters(playlistOwnerHeaders);
            if (Type == LinkType.FirstPageHighlight)
            {
                navigationParameters.Set(new FirstPageHighlightMiddleState(hideHeader: true, showPlayerBar: false, false, _itemModel));
            }
            HandleShowPlaylistOwnerCommand(navigationParameters);
        }

        /// <summary>
        /// Same menu as HandleShowPublisherCommand, with errors logged under this method's name.
        /// </summary>
        private async void HandleShowArtistCommand()
        {
            try
            {
                ContentStripItemModel stripItemModel = new ContentStripItemModel((bool?)null, (string)null, (double?)null, (int?)null, _itemModel, default(string), hasMultiInstruments: false, default(string), (double?)null, (VisualAssetDescriptor)null, (bool?)null, (double?)null, (string)null);
                NavigationPage menuParameters = new NavigationPage();
                InstrumentsSection section = new InstrumentsSection();
                section.AddInstrumentsItem(new StripContextMenuItem(stripItemModel, "Add to Playlist", () => CanAddToPlaylist(stripItemModel), null));
                menuParameters.AddSection(section);
                await _navigationService.Navigate(new NavLink(NavPath.Menu, new MenuViewModelParameters(this, menuParameters)));
            }
            catch (Exception exceptionObj)
            {
                LogError("HandleShowArtistCommand", exceptionObj.Message, exceptionObj);
            }
        }

        /// <summary>
        /// Copies ItemModel fields into display properties. The offline, playlist and strip mappers
        /// all end here, so every mapping shares one rule set.
        /// </summary>
        private void Populate(ItemModel itemModel)
        {
            Id = itemModel.ResourceRef;
            // Falls back to the first Ref link for the artist caption and instrument icons when
            // the item lacks them.
            ContentStripLinkModel value = itemModel.Ref.FirstItem()?.Value;
            string value2 = JsonConvert.SerializeObject(itemModel);
            string value3 = JsonConvert.SerializeObject(value);
            base.LogDebug("Populate", new StringBuilder().Append("itemModel=").Append(value2).Append("contentStripLinkModel=")
                .Append(value3)
                .ToString());
            base.LogDebug("Populate", new StringBuilder().Append("itemModel.Ref.FirstItem()?.Value.Type = ").Append(value?.Type).ToString());
            Artist = itemModel.Artist ?? value?.Caption;
            Creator = itemModel.Creator;
            // Publisher items show the artist as the header when it is not blank; otherwise the
            // playlist name is used, then the item name.
            Header = (((!string.IsNullOrWhiteSpace(Artist)) && Type == LinkType.Publisher) ? Artist : (itemModel.PlaylistName ?? itemModel.Name));
            Sub = itemModel.Subtitle;
            Publisher = itemModel.PublisherName;
            Genre = itemModel.Genre;
            Opus = itemModel.Opus;
            // Persona items never show an opus.
            if (base.Type == LinkType.Persona)
            {
                Opus = null;
            }
            // A missing IsOwner value counts as false.
            IsOwner = itemModel.IsOwner.GetValueOrDefault();
            string header = Header;
            string value4 = JsonConvert.SerializeObject(itemModel.InstrumentationIcons);
            string header2 = Header;
            string value5 = JsonConvert.SerializeObject(value);
            base.LogDebug("Populate", new StringBuilder().Append("header=").Append(header).Append("itemModel.InstrumentationIcons=").Append(value4)
                .ToString());
            base.LogDebug("Populate", new StringBuilder().Append("header=").Append(header2).Append("contentStripLinkModel=")
                .Append(value5)
                .ToString());
            // Icons are taken when either source has any. The item's list wins even when it is
            // empty and only the link's list is filled.
            if (((itemModel.InstrumentationIcons != null) && itemModel.InstrumentationIcons.Count != 0) || (value?.InstrumentationIcons != null && value.InstrumentationIcons.Count > 0))
            {
                InstrumentationIcons = (itemModel.InstrumentationIcons ?? value?.InstrumentationIcons);
                // At most two icons are shown; with 3 or more, the first 2 are kept and
                // HasMultiInstruments is set. With 2 or fewer the flag keeps its previous value.
                if (InstrumentationIcons != null && InstrumentationIcons?.Count > 2)
                {
                    InstrumentationIcons = InstrumentationIcons.Take(2).ToList();
                    HasMultiInstruments = true;
                }
            }
            // A raster URI is preferred over the default vector image; if both are absent the
            // string is null.
            Cover = (itemModel.Cover?.ImageUri ?? itemModel.Cover?.VectorImage?.Default)?.ToString();
            HeaderCover = (itemModel.HeaderCover?.ImageUri ?? itemModel.HeaderCover?.VectorImage?.Default)?.ToString();
            _ownerLogo = itemModel.OwnerLogo;
            OwnerLogo = (itemModel.OwnerLogo?.ImageUri ?? itemModel.OwnerLogo?.VectorImage?.Default)?.ToString();
            Info = itemModel.Info;
            // Avatar, cover and header cover descriptors are null whenever the matching asset is
            // null.
            VisualAssetDescriptor visualAssetDescriptor = itemModel.Avatar?.ToAssetDescriptor(ImageType.Avatar);
            base.LogDebug("Populate", $"avatarAssetDescriptor = {visualAssetDescriptor}");
            Avatar = visualAssetDescriptor;
            VisualAssetDescriptor visualAssetDescriptor2 = itemModel.Cover?.ToAssetDescriptor(ImageType.Cover);
            base.LogDebug("Populate", $"coverAssetDescriptor = {visualAssetDescriptor2}");
            base.CoverImage = visualAssetDescriptor2;
            VisualAssetDescriptor visualAssetDescriptor3 = itemModel.HeaderCover?.ToAssetDescriptor(ImageType.Cover);
            base.LogDebug("Populate", $"headerCoverAssetDescriptor = {visualAssetDescriptor3}");
            base.HeaderCoverImage = visualAssetDescriptor3;
        }

        /// <summary>
        /// Rebuilds an ItemModel from offline data so Populate applies the same rules offline.
        /// </summary>
        private void MapFromOfflineItem(OfflineItemModel offlineItemModel)
        {
            ItemModel itemModel = new ItemModel();
            itemModel.ResourceRef = offlineItemModel.ResourceRef;
            itemModel.Name = offlineItemModel.Header;
            itemModel.Artist = offlineItemModel.Artist;
            itemModel.Creator = offlineItemModel.Creator;
            itemModel.Genre = offlineItemModel.Genre;
            itemModel.Instrument = offlineItemModel.Instrument;
            itemModel.OwnerKind = offlineItemModel.OwnerKind;
            itemModel.InstrumentationIcons = offlineItemModel.InstrumentationIcons;
            itemModel.Info = offlineItemModel.Info;
            // An asset is created only when it has a URI or a default vector image; otherwise it
            // stays null so the image fallbacks apply.
            itemModel.Cover = ((offlineItemModel.Cover?.ImageUri != null || offlineItemModel.Cover?.VectorImage?.Default != null) ? new AssetModel(offlineItemModel.Cover.ImageUri, offlineItemModel.Cover.VectorImage, null, null, null) : null);
            // The avatar is filled from the offline cover.
            itemModel.Avatar = ((offlineItemModel.Cover?.ImageUri != null || offlineItemModel.Cover?.VectorImage?.Default != null) ? new AssetModel(offlineItemModel.Cover.ImageUri, offlineItemModel.Cover.VectorImage, null, null, null) : null);
            itemModel.HeaderCover = ((offlineItemModel.HeaderCover?.ImageUri != null || offlineItemModel.HeaderCover?.VectorImage?.Default != null) ? new AssetModel(offlineItemModel.HeaderCover.ImageUri, offlineItemModel.HeaderCover.VectorImage, null, null, null) : null);
            itemModel.OwnerLogo = ((offlineItemModel.OwnerLogo?.ImageUri != null || offlineItemModel.OwnerLogo?.VectorImage?.Default != null) ? new AssetModel(offlineItemModel.OwnerLogo.ImageUri, offlineItemModel.OwnerLogo.VectorImage, null, null, null) : null);
            ItemModel itemModel2 = itemModel;
            Populate(itemModel2);
        }

        /// <summary>
        /// A playlist has one background image, used for avatar, cover and header cover alike.
        /// </summary>
        private void MapFromPlaylist(PlaylistModel playlistModel)
        {
            ItemModel itemModel = new ItemModel();
            itemModel.ResourceRef = playlistModel.Id;
            itemModel.Name = playlistModel.Caption;
            itemModel.Avatar = playlistModel.BackgroundImage;
            itemModel.Cover = playlistModel.BackgroundImage;
            itemModel.HeaderCover = playlistModel.BackgroundImage;
            ItemModel itemModel2 = itemModel;
            Populate(itemModel2);
        }

        private void MapFromStripItem(StripItemModel stripItemModel)
        {
            Populate(stripItemModel.Item);
        }
    }
}
