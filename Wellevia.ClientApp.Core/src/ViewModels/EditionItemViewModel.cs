using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// View model for one edition row, shared by the library list and the search list; each list
    /// has its own constructor.
    /// </summary>
    public class EditionItemViewModel : BaseItemViewModel, ICommonContentItemViewModel, ISearchItemViewModel
    {
        #region private fields

        private readonly ILibraryService _libraryService;
        private Platform.Contracts.Music.MusicItemModel _item;
        private Func<NavLink, Task> _navigateHandler;

        #endregion

        #region constructors

        /// <summary>
        /// Edition item constructor for Library
        /// </summary>
        /// <param name="item"></param>
        /// <param name="navigateHandler"></param>
        public EditionItemViewModel(Platform.Contracts.Music.MusicItemModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            // Library entries have no seat priority, so the opus slot gets an empty string and the
            // multiple-instruments flag is always false.
            Populate(item.Id, item.Title, item.Artist?.Id, item.Artist?.Name, item.Instrumentation, item.InstrumentationIcons, item.Genre, "", false, item.Publisher, item.Link, item.Cover, navigateHandler, item.IsIpRestricted);

            // Populate runs first and captures navigateHandler only through this field, which is
            // read when the publisher command runs, not when it is built.
            _navigateHandler = navigateHandler;
            // Only the library constructor keeps the source model; for a search entry _item stays
            // null.
            _item = item;
            _libraryService = libraryService;
            InitLibrarySaveToggle();
        }

        /// <summary>
        /// Edition Item Constructor for Search
        /// </summary>
        /// <param name="item"></param>
        /// <param name="navigateHandler"></param>
        public EditionItemViewModel(EditionSearchViewModel item, Func<NavLink, Task> navigateHandler, ILibraryService libraryService)
        {
            // A search entry names its first contributor as the artist and links to the edition.
            Populate(item.EditionId, item.WorktitleTitle, item.WorkTitleContributerRefs?.FirstOrDefault(), item.WorkTitleContributers?.FirstOrDefault(), item.EditionInstrumentation, item.InstrumentationIcons, item.Genre, item.WorkTitleOpus, item.HasMultiInstruments, item.Publisher, new LinkModel { LinkType = LinkType.Edition, ResourceRef = item.EditionId }, item.CoverImage, navigateHandler, item.IsIpRestricted);

            _navigateHandler = navigateHandler;
            _libraryService = libraryService;
            InitLibrarySaveToggle();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the edition title
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the artist reference
        /// </summary>
        public string ArtistRef { get; private set; }

        /// <summary>
        /// Gets the artist name
        /// </summary>
        public string Artist { get; private set; }

        /// <summary>
        /// Gets the edition Instrumentation
        /// </summary>
        public string Instrumentation { get; private set; }

        /// <summary>
        /// Instrumentation Icons
        /// </summary>
        public IList<InstrumentationModel> InstrumentationIcons { get; private set; }

        /// <summary>
        /// Gets the edition publisher
        /// </summary>
        public string Publisher { get; private set; }

        /// <summary>
        /// Gets the genre of the edition
        /// </summary>
        public string Genre { get; private set; }

        /// <summary>
        /// Get the opus of the edition
        /// </summary>
        public string Opus { get; private set; }

        public bool HasMultiInstruments { get; private set; }

        /// <summary>
        /// Indicates if the edition has IP restriction.
        /// </summary>
        public bool IsIpRestricted { get; private set; }

        public string Cover { get; private set; }

        public string HeaderCover { get; private set; }

        public IMvxCommand ShowPublisherCommand { get; set; }

        /// <summary>
        /// Opens the page of the item's artist (its composer); does nothing when the item has none.
        /// </summary>
        public IMvxCommand ShowArtistCommand => new MvxAsyncCommand(async () =>
        {
            if (!string.IsNullOrWhiteSpace(ArtistRef))
            {
                await _navigateHandler(new NavLink(ArtistRef, LinkType.Artist, Artist));
            }
        });

        #endregion

        #region ISearchItemViewModel Properties

        /// <summary>
        /// Get the item type
        /// </summary>
        public SearchItemType ItemType
        {
            get
            {
                return SearchItemType.MusicItem;
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// The row's library button saves the edition to the library, or removes it when it is
        /// saved; the saved state is read from the library.
        /// </summary>
        private async void InitLibrarySaveToggle()
        {
            LibrarySaveToggleCommand = LibrarySaveToggle(_libraryService);
            if (Link != null)
                IsSaved = await _libraryService.CheckIsInLibrary(Link);
        }

        /// <summary>
        /// Sets the backing fields
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="artistRef"></param>
        /// <param name="artistName"></param>
        /// <param name="instrumentation"></param>
        /// <param name="instrumentationIcons"></param>
        /// <param name="opus"></param>
        /// <param name="hasMultipleInstruments"></param>
        /// <param name="publisherLink"></param>
        /// <param name="linkModel"></param>
        /// <param name="cover"></param>
        private void Populate(string id, string title, string artistRef, string artistName, string instrumentation,
            IList<string> instrumentationIcons, IList<string> genre, string opus, bool hasMultipleInstruments, PublisherLink publisherLink,
            LinkModel linkModel, AssetModel cover, Func<NavLink, Task> navigateHandler, bool isIpRestricted)
        {
            ItemId = id;
            Title = title;
            ArtistRef = artistRef;
            Artist = artistName;
            Instrumentation = instrumentation;
            InstrumentationIcons = InstrumentationModel.CreateInstance(instrumentationIcons);
            Link = linkModel;
            Type = linkModel?.LinkType ?? LinkType.Edition;
            // Choosing the item opens its page through the supplied handler.
            SelectCommand = new MvxAsyncCommand(() => navigateHandler(new NavLink(id, Type, title)));

            // The genre list is flattened into one bullet-delimited string for display.
            Genre = genre.ToBulletDelimittedList();

            Opus = opus;

            HasMultiInstruments = hasMultipleInstruments;
            IsIpRestricted = isIpRestricted;

            // Without a cover, Cover and HeaderCover stay null; the one asset serves the list and
            // the header.
            if (cover != null)
            {
                Cover = cover.Url;
                HeaderCover = cover.Url;
            }

            // The command does nothing when there is no publisher link or the link is blank, so a
            // row without a publisher page can still bind to it.
            ShowPublisherCommand = new MvxAsyncCommand(async () =>
            {
                if (publisherLink != null && !string.IsNullOrWhiteSpace(publisherLink.Id))
                {
                    await _navigateHandler(new NavLink(publisherLink.Id, LinkType.Publisher, publisherLink.Name));
                }
            });
        }

        #endregion
    }
}
