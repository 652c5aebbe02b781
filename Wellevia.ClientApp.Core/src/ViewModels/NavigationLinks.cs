/*
 * Defines the navigation-link types the client's view models build to say where to go and with
 * which parameters. Each type derives from NavLink and adds the values its destination needs. Most
 * settable values live in private backing fields and are changed through the base class's
 * ChangePropertyValue helper, which is given the property's name, the field by reference and the
 * new value. Some members are plain fields or auto-properties and do not pass through that helper.
 * Constructors either hand an id, link type and sometimes a name to the base constructor, or use
 * its parameterless one and set LinkType themselves.
 */
using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.ViewModels.Printing;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Library link for music; the tab it belongs to is held next to the id, type and name that
    /// NavLink receives.
    /// </summary>
    public class LibraryMusicNavLink : NavLink
    {
        private TabCategory _tabCategory;

        /// <summary>
        /// The tab defaults to TabCategory.Library when the caller passes none. It is assigned
        /// through the property, so even the first value goes through ChangePropertyValue.
        /// </summary>
        public LibraryMusicNavLink(object id, LinkType linkType, string name,
            TabCategory tabCategory = TabCategory.Library)
            : base(id, linkType, name)
        {
            TabCategory = tabCategory;
        }

        public TabCategory TabCategory
        {
            get { return _tabCategory; }
            set { ChangePropertyValue<TabCategory>("TabCategory", ref _tabCategory, value); }
        }
    }

    /// <summary>
    /// Same shape as LibraryMusicNavLink: a NavLink plus a tab that defaults to Library. Only the
    /// class itself tells the two kinds of link apart.
    /// </summary>
    public class LibraryPlaylistsNavLink : NavLink
    {
        private TabCategory _tabCategory;

        public LibraryPlaylistsNavLink(object id, LinkType linkType, string name,
            TabCategory tabCategory = TabCategory.Library)
            : base(id, linkType, name)
        {
            TabCategory = tabCategory;
        }

        public TabCategory TabCategory
        {
            get { return _tabCategory; }
            set { ChangePropertyValue<TabCategory>("TabCategory", ref _tabCategory, value); }
        }
    }

    /// <summary>
    /// A third link with the same tab-plus-NavLink shape; again the type alone marks it as the
    /// artists link.
    /// </summary>
    public class LibraryArtistsNavLink : NavLink
    {
        private TabCategory _tabCategory;

        public LibraryArtistsNavLink(object id, LinkType linkType, string name,
            TabCategory tabCategory = TabCategory.Library)
            : base(id, linkType, name)
        {
            TabCategory = tabCategory;
        }

        public TabCategory TabCategory
        {
            get { return _tabCategory; }
            set { ChangePropertyValue<TabCategory>("TabCategory", ref _tabCategory, value); }
        }
    }

    /// <summary>
    /// Both filters are nullable, so null means "not set" rather than the enum's first value. The
    /// constructor takes no name, so this link uses whatever name the base two-argument constructor
    /// leaves.
    /// </summary>
    public class ContentStripNavLink : NavLink
    {
        private ContentStripSourceType? _sourceType;
        private DiscoverArea? _area;

        /// <summary>
        /// Neither SourceType nor Area is set here; callers fill them in after construction and
        /// both stay null until then.
        /// </summary>
        public ContentStripNavLink(object id, LinkType linkType) : base(id, linkType)
        {
        }

        public ContentStripSourceType? SourceType
        {
            get { return _sourceType; }
            set { ChangePropertyValue("SourceType", ref _sourceType, value); }
        }

        public DiscoverArea? Area
        {
            get { return _area; }
            set { ChangePropertyValue("Area", ref _area, value); }
        }
    }

    /// <summary>
    /// Navigation link to search vm, with minimal params as a search term.
    /// </summary>
    public class SearchNavLink : NavLink
    {
        private string _searchTerm;

        /// <summary>
        /// Uses the base parameterless constructor, so the id is not given here; the link is
        /// identified by its type and term. The term goes through the property, so it reaches
        /// ChangePropertyValue.
        /// </summary>
        public SearchNavLink(string searchTerm, LinkType type)
        {
            SearchTerm = searchTerm;
            LinkType = type;
        }

        public string SearchTerm
        {
            get { return _searchTerm; }
            set { ChangePropertyValue("SearchTerm", ref _searchTerm, value); }
        }
    }

    public class EditionNavLink : NavLink
    {
        private string _publisherId;
        private string _editionCatalogId;

        /// <summary>
        /// Only the publisher id, edition catalogue id and link type are stored; resourceRef is not
        /// kept on the link.
        /// </summary>
        public EditionNavLink(string publisherId, string editionCatalogId, string resourceRef, LinkType linkType)
        {
            PublisherId = publisherId;
            EditionCatalogId = editionCatalogId;
            LinkType = linkType;
        }

        public string PublisherId
        {
            get { return _publisherId; }
            set { ChangePropertyValue("PublisherId", ref _publisherId, value); }
        }

        public string EditionCatalogId
        {
            get { return _editionCatalogId; }
            set { ChangePropertyValue("EditionCatalogId", ref _editionCatalogId, value); }
        }
    }

    /// <summary>
    /// Playlist search link, allows to specify the "soft" search context.
    /// </summary>
    public class SearchPlaylistNavLink : SearchNavLink
    {
        public SearchPlaylistNavLink(string searchTerm, LinkType type) : base(searchTerm, type)
        {
        }

        /// <summary>
        /// Null until AddContext is called; the private setter means only AddContext sets it.
        /// </summary>
        public SearchContext Context { get; private set; }

        /// <param name="field">e.g. Instrument</param>
        /// <param name="value">value, e.g. "flute"</param>
        public void AddContext(string field, string value)
        {
            // Each call builds a new SearchContext holding exactly one pair, so a second call
            // replaces the first rather than adding to it. For example, calling
            // AddContext("Instrument", "flute") and then AddContext("Title", "x") leaves only
            // Title = "x". The initializer adds the pair to the Terms dictionary that
            // SearchContext has already created, because Terms has no setter.
            Context = new SearchContext {Terms = {{field, value}}};
        }
    }

    public class SearchArtistNavLink : SearchNavLink
    {
        public SearchArtistNavLink(string searchTerm, LinkType type) : base(searchTerm, type)
        {
        }

        /// <summary>
        /// Same contract as the playlist link: null until AddContext runs, and set only there.
        /// </summary>
        public SearchContext Context { get; private set; }

        /// <param name="field">e.g. Artist</param>
        /// <param name="value">value, e.g. "John Williams"</param>
        public void AddContext(string field, string value)
        {
            // Replaces any earlier context with one holding a single field/value pair, as
            // SearchPlaylistNavLink.AddContext does.
            Context = new SearchContext {Terms = {{field, value}}};
        }
    }

    public class SearchContext
    {
        /// <summary>
        /// Ready-made field names to pass as the field argument of AddContext. Note that Artist's
        /// value is "Artists", and that is the text stored as the key.
        /// </summary>
        public const string Title = "Title";
        public const string Artist = "Artists";

        /// <summary>
        /// Created once per instance and never replaced. Keys use the dictionary's default
        /// comparer, which is case-sensitive.
        /// </summary>
        public Dictionary<string, string> Terms { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    ///     Collection viewer linking
    /// </summary>
    public class InstrumentNavLink : NavLink
    {
        /// <summary>
        /// A public field, not a notifying property, so assigning it does not go through
        /// ChangePropertyValue.
        /// </summary>
        public Platform.Contracts.Music.InstrumentModel InstrumentModel;
        private string _editionRef;
        private int _startingPage;
        private string _layerId;
        private string _shareId;

        /// <summary>
        ///     Instrument link thread
        /// </summary>
        public InstrumentNavLink(Platform.Contracts.Music.InstrumentModel instrumentModel, EditionModel editionModel, string layerId = null,
            LinkType linkType = LinkType.Instrument)
            : base(instrumentModel.InstrumentVersionRef, linkType)
        {
            InstrumentModel = instrumentModel;
            EditionModel = editionModel;
            LayerId = layerId;
        }

        /// <summary>
        /// Lightweight form for when only a version reference is known. The id defaults to an empty
        /// string, and InstrumentModel and EditionModel stay null.
        /// </summary>
        public InstrumentNavLink(string instrumentVersionRef = "", LinkType linkType = LinkType.Instrument) : base(
            instrumentVersionRef, linkType)
        {
        }

        /// <summary>
        /// Like InstrumentModel, a plain public field that bypasses the change helper.
        /// </summary>
        public EditionModel EditionModel;

        public string EditionRef
        {
            get { return _editionRef; }
            set { ChangePropertyValue("EditionRef", ref _editionRef, value); }
        }

        /// <summary>
        /// An int that starts at 0 until a caller sets it.
        /// </summary>
        public int StartingPage
        {
            get { return _startingPage; }
            set { ChangePropertyValue("StartingPage", ref _startingPage, value); }
        }

        public string LayerId
        {
            get { return _layerId; }
            set { ChangePropertyValue("LayerId", ref _layerId, value); }
        }

        public string ShareId
        {
            get { return _shareId; }
            set { ChangePropertyValue("ShareId", ref _shareId, value); }
        }

        /// <summary>
        /// The user owns the linked layers or works on them with their owner.
        /// </summary>
        public bool IsOwnerOrCollaborator { get; set; }

        /// <summary>
        /// An owner or collaborator works on the layers encapsulated with the score; anyone else
        /// annotates the score on the user's own layers.
        /// </summary>
        public KdaMode GetUserKdaMode()
        {
            return IsOwnerOrCollaborator ? KdaMode.EncapsulateUserLayers : KdaMode.UserAnnotations;
        }
    }

    /// <summary>
    /// Navigate to upload view
    /// </summary>
    public class UploadNavLink : NavLink
    {
        private string _layerId;
        private string _userFileRefId;

        /// <summary>
        /// The link type is always LinkType.Uploads, and title becomes the base name. The id is
        /// passed straight to the base constructor.
        /// </summary>
        public UploadNavLink(string id, string title, string cover, string artist, string instrument,
            string userFileRefId,
            string layerId)
            : base(id, LinkType.Uploads, title)
        {
            Cover = cover;
            Artist = artist;
            Instrument = instrument;
            UserFileRefId = userFileRefId;
            LayerId = layerId;
        }

        /// <summary>
        /// Cover, Artist and Instrument have getters only, so they are fixed by the constructor for
        /// the life of the link.
        /// </summary>
        public string Cover { get; }
        public string Artist { get; }
        public string Instrument { get; }

        /// <summary>
        ///     The layer ID.
        ///     Each layer is a copy of the user file, in a different layer with annotations.
        /// </summary>
        public string LayerId
        {
            get { return _layerId; }
            set { ChangePropertyValue("LayerId", ref _layerId, value); }
        }

        /// <summary>
        ///     The associated user file ref ID.
        ///     Each upload is storing a copy as user file, UI needs to keep track of the user file ID for subsequent operations.
        /// </summary>
        public string UserFileRefId
        {
            get { return _userFileRefId; }
            set { ChangePropertyValue("UserFileRefId", ref _userFileRefId, value); }
        }

        /// <summary>
        /// The file the upload was made from, and the score the server made of it once sent.
        /// </summary>
        public string OriginalInstrumentUri { set; get; }

        /// <summary>
        /// Null until a caller assigns it; nothing in this class fills it in.
        /// </summary>
        public KdaStoreItem ResultingInstrumentVersionModel { set; get; }
    }

    public class OfflineNavLink : NavLink
    {
        private KdaStoreItem _kdaItem;

        /// <summary>
        /// The item is stored through the private setter, so it goes through ChangePropertyValue
        /// once. After that no outside code can change it.
        /// </summary>
        public OfflineNavLink(string id, LinkType type, KdaStoreItem item) : base(id, type)
        {
            KdaItem = item;
        }

        /// <summary>
        /// Read-only to callers; the private setter is used only by the constructor.
        /// </summary>
        public KdaStoreItem KdaItem
        {
            get { return _kdaItem; }
            private set { ChangePropertyValue("KdaItem", ref _kdaItem, value); }
        }
    }

    /// <summary>
    /// Adds no members of its own; only its type sets it apart from a plain NavLink.
    /// </summary>
    public class SubscriptionNavLink : NavLink
    {
    }

    /// <summary>
    ///     Nav link to build preview navigation requests.
    ///     <remarks>
    ///         The idea is to create it right after navigation button (link) was pressed.
    ///         It should be awaited and Preview vm will show all none fully basket items.
    ///     </remarks>
    /// </summary>
    public class PreviewNavLink : NavLink
    {
        private string _previewTokenId;
        private string _campaignRef;
        private string _editionRef;
        private string _instrumentRef;
        private int _errorCode;
        private string _errorText;
        private DateTime _previewTokenExpireAt;
        private EditionModel _editionModel;
        private Platform.Contracts.Music.InstrumentModel _instrumentModel;

        /// <summary>
        ///     Main ctor with campaign id/
        /// </summary>
        /// <param name="previewTokenId"></param>
        /// <param name="campaignId"></param>
        public PreviewNavLink(string previewTokenId, string campaignId)
        {
            PreviewTokenId = previewTokenId;
            CampaignRef = campaignId;
        }

        /// <summary>
        ///     Ctor with token id from preview service.
        /// </summary>
        /// <param name="previewTokenId"></param>
        public PreviewNavLink(string previewTokenId)
        {
            // CampaignRef, EditionRef and InstrumentRef stay null until set separately.
            PreviewTokenId = previewTokenId;
        }

        /// <summary>
        /// Leaves every value at its default, for callers that set the properties one by one.
        /// </summary>
        public PreviewNavLink()
        {
        }

        public string PreviewTokenId
        {
            get { return _previewTokenId; }
            set { ChangePropertyValue("PreviewTokenId", ref _previewTokenId, value); }
        }

        public string CampaignRef
        {
            get { return _campaignRef; }
            set { ChangePropertyValue("CampaignRef", ref _campaignRef, value); }
        }

        public string EditionRef
        {
            get { return _editionRef; }
            set { ChangePropertyValue("EditionRef", ref _editionRef, value); }
        }

        public string InstrumentRef
        {
            get { return _instrumentRef; }
            set { ChangePropertyValue("InstrumentRef", ref _instrumentRef, value); }
        }

        /// <summary>
        /// Both error values start empty (0 and null) until something records an error on the link.
        /// </summary>
        public int ErrorCode
        {
            get { return _errorCode; }
            set { ChangePropertyValue("ErrorCode", ref _errorCode, value); }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set { ChangePropertyValue("ErrorText", ref _errorText, value); }
        }

        /// <summary>
        /// Left unset, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public DateTime PreviewTokenExpireAt
        {
            get { return _previewTokenExpireAt; }
            set { ChangePropertyValue("PreviewTokenExpireAt", ref _previewTokenExpireAt, value); }
        }

        /// <summary>
        /// The internal setter lets only code in the same assembly attach the resolved edition,
        /// while other callers can still read it.
        /// </summary>
        public EditionModel EditionModel
        {
            get { return _editionModel; }
            internal set { ChangePropertyValue("EditionModel", ref _editionModel, value); }
        }

        /// <summary>
        /// Like EditionModel, readable by anyone but settable only within this assembly.
        /// </summary>
        public Platform.Contracts.Music.InstrumentModel InstrumentModel
        {
            get { return _instrumentModel; }
            internal set { ChangePropertyValue("InstrumentModel", ref _instrumentModel, value); }
        }

        /// <summary>
        /// The instrument version the link names, where it names one rather than the instrument.
        /// </summary>
        public string InstrumentVersionRef { set; get; }

        /// <summary>
        /// Where the score opens: its page (unset opens the first), layer and share.
        /// </summary>
        public int? StartingPageIndex { set; get; }

        /// <summary>
        /// The auto-properties from here down are stored directly and do not go through
        /// ChangePropertyValue.
        /// </summary>
        public string LayerId { set; get; }

        public string ShareId { set; get; }

        /// <summary>
        /// A preview opens in preview mode unless its link says otherwise.
        /// </summary>
        public KdaMode Mode { set; get; } = KdaMode.Preview;

        /// <summary>
        /// A plain flag that defaults to false.
        /// </summary>
        public bool IsUnavailable { set; get; }

        /// <summary>
        /// What the link's score is streamed with.
        /// </summary>
        public string BranchName { set; get; }

        /// <summary>
        /// The three auth values are kept as given; this class neither checks nor combines them.
        /// </summary>
        public string AuthorizationTokenType { set; get; }

        public string AccessToken { set; get; }

        public string AccessKey { set; get; }
    }

    /// <summary>
    ///     Nav link to build print navigation requests.
    /// </summary>
    public class PrintNavLink : NavLink
    {
        private string _artist;
        private string _price;
        private string _cover;
        private decimal _priceAmount;
        private string _priceCurrency;
        private IList<string> _icons;
        private string _editionId;
        private string _instrumentId;
        private int _instrumentPageCount;
        private string _instrumentVersionId;
        private string _instrumentTitle;
        private bool _isEditionPrintable;
        private bool _isInstrumentPrintable;
        private bool _isPageLevelPrintingAllowed;
        private PrintWindowOption _option;

        /// <summary>
        /// Starts with every field at its default: null strings and list, zero amounts, false flags
        /// and the enum's zero value for Option.
        /// </summary>
        public PrintNavLink()
        {
        }

        public string Artist
        {
            get { return _artist; }
            set { ChangePropertyValue("Artist", ref _artist, value); }
        }

        /// <summary>
        /// Price is a separate string from PriceAmount and PriceCurrency. Nothing here keeps the
        /// three consistent, so callers set each one they need.
        /// </summary>
        public string Price
        {
            get { return _price; }
            set { ChangePropertyValue("Price", ref _price, value); }
        }

        public string Cover
        {
            get { return _cover; }
            set { ChangePropertyValue("Cover", ref _cover, value); }
        }

        public decimal PriceAmount
        {
            get { return _priceAmount; }
            set { ChangePropertyValue("PriceAmount", ref _priceAmount, value); }
        }

        public string PriceCurrency
        {
            get { return _priceCurrency; }
            set { ChangePropertyValue("PriceCurrency", ref _priceCurrency, value); }
        }

        /// <summary>
        /// Stores the list reference it is given; the list itself is not copied here.
        /// </summary>
        public IList<string> Icons
        {
            get { return _icons; }
            set { ChangePropertyValue("Icons", ref _icons, value); }
        }

        /// <summary>
        ///     Edition reference id.
        /// </summary>
        public string EditionId
        {
            get { return _editionId; }
            set { ChangePropertyValue("EditionId", ref _editionId, value); }
        }

        public string InstrumentId
        {
            get { return _instrumentId; }
            set { ChangePropertyValue("InstrumentId", ref _instrumentId, value); }
        }

        /// <summary>
        ///     Count of pages.
        /// </summary>
        public int InstrumentPageCount
        {
            // An int that starts at 0 until set.
            get { return _instrumentPageCount; }
            set { ChangePropertyValue("InstrumentPageCount", ref _instrumentPageCount, value); }
        }

        /// <summary>
        ///     <see cref="InstrumentModel.InstrumentVersionRef" />
        ///     Reference id.
        /// </summary>
        public string InstrumentVersionId
        {
            get { return _instrumentVersionId; }
            set { ChangePropertyValue("InstrumentVersionId", ref _instrumentVersionId, value); }
        }

        /// <summary>
        ///     Ref title.
        /// </summary>
        public string InstrumentTitle
        {
            get { return _instrumentTitle; }
            set { ChangePropertyValue("InstrumentTitle", ref _instrumentTitle, value); }
        }

        /// <summary>
        ///     Is edition/product printable?
        /// </summary>
        public bool IsEditionPrintable
        {
            get { return _isEditionPrintable; }
            set { ChangePropertyValue("IsEditionPrintable", ref _isEditionPrintable, value); }
        }

        /// <summary>
        ///     Is instrument printable?
        /// </summary>
        public bool IsInstrumentPrintable
        {
            get { return _isInstrumentPrintable; }
            set { ChangePropertyValue("IsInstrumentPrintable", ref _isInstrumentPrintable, value); }
        }

        /// <summary>
        ///     Is page printable?
        /// </summary>
        public bool IsPageLevelPrintingAllowed
        {
            get { return _isPageLevelPrintingAllowed; }
            set { ChangePropertyValue("IsPageLevelPrintingAllowed", ref _isPageLevelPrintingAllowed, value); }
        }

        /// <summary>
        ///     Predefined option.
        /// </summary>
        public PrintWindowOption Option
        {
            // Holds the enum's default value until a caller picks a preset.
            get { return _option; }
            set { ChangePropertyValue("Option", ref _option, value); }
        }
    }

    /// <summary>
    /// Adds no members of its own; only the type marks this as the my-library link.
    /// </summary>
    public class MyLibraryNavLink : NavLink
    {
    }
}
