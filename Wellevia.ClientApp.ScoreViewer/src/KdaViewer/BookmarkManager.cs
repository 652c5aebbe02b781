/*
 * Holds the open score's annotation layers in memory, edits the bookmark, skip and repeat marks of
 * one chosen bookmark layer, and writes them back through the annotation store. Load must run
 * first: it resets state, reads or creates the score's annotation, turns its layer and bookmark
 * DTOs into Layer and BookMark objects and picks the bookmark layer. Every edit marks the manager
 * dirty and raises BookmarksModified. Flush saves only dirty state, and Save rebuilds the layer
 * DTOs while reusing stored DTOs so that ids and creation times survive. The draw element methods
 * work apart from this, reading and writing per-page records through the page store resolved from
 * the IoC container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.KdaViewer
{
    /// <summary>
    /// Keeps the annotation layers of the open score and the bookmarks, repeat marks and skipped
    /// pages of its bookmark layer; they are stored with the score's instrument annotation.
    /// </summary>
    public class BookmarkManager : IBookmarkManager, IBookmarkManagerReset
    {
        private const string DefaultBookmarkLayerName = "Bookmarks";

        private readonly IInstrumentAnnotationDataStore _store;
        private readonly IMvxLog _log;
        /// <summary>
        /// Layers in load and add order; Save writes them in this order, and DeleteLayer falls back
        /// to the first one.
        /// </summary>
        private readonly List<Layer> _layers = new List<Layer>();
        /// <summary>
        /// Per layer id, the bookmark list that Add and Remove edit; every layer in _layers has an
        /// entry here, and CurrentBookmarks relies on that.
        /// </summary>
        private readonly Dictionary<string, List<BookMark>> _bookmarks = new Dictionary<string, List<BookMark>>();
        /// <summary>
        /// Each bookmark's DTO, so that Save writes back the same Id and CreatedAt instead of new
        /// ones.
        /// </summary>
        private readonly Dictionary<BookMark, BookMarkDto> _bookmarkDtos = new Dictionary<BookMark, BookMarkDto>();
        /// <summary>
        /// The last stored DTO of each layer, kept only to carry CreatedAt into the next Save.
        /// </summary>
        private readonly Dictionary<string, LayerDto> _layerDtos = new Dictionary<string, LayerDto>();
        /// <summary>
        /// The score's annotation record; it is null until Load or InitAnnotationsAndStore runs,
        /// and Save does nothing while it is null.
        /// </summary>
        private InstrumentAnnotationDto _annotation;
        private Layer _bookmarkLayer;
        /// <summary>
        /// Set by every in-memory change and cleared by Save; Flush and Close save only when it is
        /// set.
        /// </summary>
        private bool _isDirty;

        public BookmarkManager(IInstrumentAnnotationDataStore store, IMvxLog log)
        {
            _store = store;
            _log = log;
        }

        public event EventHandler<PageSkipStateChangedArgs> PageSkipStateChanged;
        public event EventHandler<BookmarkModifiedEventArgs> BookmarksModified;
        public event EventHandler BookmarkLayerChanged;
        public event EventHandler<BookmarkChangedEventArgs> BookmarkChanged;

        public IEnumerable<Layer> Layers => _layers;

        public IEnumerable<BookMark> Bookmarks => _bookmarkLayer?.Bookmarks ?? Enumerable.Empty<BookMark>();

        public Layer BookmarkLayer => _bookmarkLayer;

        public void AddLayer(Layer layer)
        {
            // A null layer, or one whose id is already present, is ignored; a layer without an id
            // gets a new GUID.
            if (layer == null || _layers.Any(item => item.Id == layer.Id))
                return;
            layer.Id = layer.Id ?? Guid.NewGuid().ToString();
            // A List<BookMark> is stored itself rather than copied; any other sequence is copied,
            // and null gives an empty list.
            _bookmarks[layer.Id] = layer.Bookmarks as List<BookMark> ?? new List<BookMark>(layer.Bookmarks ?? Enumerable.Empty<BookMark>());
            _layers.Add(layer);
            _isDirty = true;
        }

        public bool DeleteLayer(Layer layer)
        {
            // Returns false for null or for a layer not in the list; otherwise it drops the
            // layer's bookmark DTOs, its bookmark list and its stored layer DTO.
            if (layer == null || !_layers.Remove(layer))
                return false;
            if (_bookmarks.TryGetValue(layer.Id, out var bookmarks))
                foreach (var bookmark in bookmarks)
                    _bookmarkDtos.Remove(bookmark);
            _bookmarks.Remove(layer.Id);
            _layerDtos.Remove(layer.Id);
            _isDirty = true;
            if (_bookmarkLayer == layer)
            {
                // Deleting the bookmark layer moves that role to the first remaining layer, or to
                // none when the last layer is gone; after that, bookmark edits throw.
                _bookmarkLayer = _layers.FirstOrDefault();
                BookmarkLayerChanged?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        public void DeleteLayer(string layerId)
        {
            DeleteLayer(_layers.FirstOrDefault(layer => layer.Id == layerId));
        }

        public void ChangeBookmarkLayer(string layerId)
        {
            var layer = _layers.FirstOrDefault(item => item.Id == layerId);
            if (layer == null || layer == _bookmarkLayer)
                return;
            _bookmarkLayer = layer;
            // Dirty because Save stores the bookmark layer's id with the annotation.
            _isDirty = true;
            BookmarkLayerChanged?.Invoke(this, EventArgs.Empty);
            OnBookmarksModified();
        }

        /// <summary>
        /// Removes the page's bookmark of the color, or adds one with the color when it has none; a
        /// removal is stored at once, an addition once it is stable.
        /// </summary>
        public async Task<BookMark?> Toggle(int page, string color)
        {
            // Only a bookmark of the same colour, compared ignoring case, is removed: with
            // "#FF0000" on page 3, a call with "#ff0000" removes it, while a call with "#00FF00"
            // adds a second bookmark.
            if (Remove(page, BookMarkType.BookMark, color))
            {
                await Flush();
                return null;
            }
            var bookmark = Add(page, BookMarkType.BookMark, color);
            // The addition is not saved here; it stays dirty until a later Flush, such as the one
            // LoadScoreAnnotation runs for its id.
            BookmarkChanged?.Invoke(this, new BookmarkChangedEventArgs(bookmark, BookmarkData.Stable));
            return bookmark;
        }

        /// <summary>
        /// The bookmark's change is written with the score's annotation.
        /// </summary>
        public void LoadScoreAnnotation(string bookmarkId)
        {
            // Ids outside the current bookmark layer do nothing, and the save is started without
            // being awaited.
            if (Bookmarks.Any(bookmark => bookmark.Id == bookmarkId))
                _ = Flush();
        }

        /// <summary>
        /// Null when no KdaSettings is registered; it is resolved again on every read.
        /// </summary>
        public KdaStoreItem ScoreMetadata => Mvx.IoCProvider.TryResolve(out KdaSettings settings) ? settings.Model : null;

        public string Title => _annotation?.Title ?? ScoreMetadata?.Title;

        public Enums.LayoutMode GetCurrentLayoutMode()
        {
            return Mvx.IoCProvider.Resolve<Services.Rendering.IPageLayoutManager>().CurrentLayoutMode;
        }

        public async Task<InstrumentAnnotationDto> InitAnnotationsAndStore(string layerId)
        {
            var resourceRef = Mvx.IoCProvider.Resolve<IScoreContext>().ResourceId;
            var annotation = _annotation;
            // The cached annotation is reused only for the same resource; otherwise the first
            // stored one, or a new one with a new GUID and no layers, is written and cached.
            if (annotation == null || annotation.ResourceRef != resourceRef)
            {
                annotation = (await _store.FindBy(resourceRef))?.FirstOrDefault()
                             ?? new InstrumentAnnotationDto { Id = Guid.NewGuid().ToString(), ResourceRef = resourceRef, Layers = new List<LayerDto>() };
                await _store.AddOrUpdateItemAsync(annotation);
                _annotation = annotation;
            }
            var pages = await Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>().FindBy(resourceRef);
            // MetaData is rebuilt on each call. Its key is the page number as text, and its value
            // is that page's draw elements on layerId, or all of them when layerId is null.
            annotation.MetaData ??= new Dictionary<string, object>();
            annotation.MetaData.Clear();
            foreach (var page in pages ?? Enumerable.Empty<InstrumentPageAnnotationDto>())
                annotation.MetaData[page.PageNumber.ToString()] = (page.DrawElements ?? new List<DrawElementDto>()).Where(dto => layerId == null || dto.LayerId == layerId).ToList();
            return annotation;
        }

        public async Task<bool> AddToCacheAndStore(string pageId, DrawElementDto drawElementDto)
        {
            // pageId must parse as an integer: "2" works, while "p2" returns false before any
            // store access.
            if (!int.TryParse(pageId, out var pageNumber) || drawElementDto == null)
                return false;
            var store = Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
            var resourceRef = Mvx.IoCProvider.Resolve<IScoreContext>().ResourceId;
            var page = await store.FindBy(resourceRef, pageNumber) ?? new InstrumentPageAnnotationDto
            {
                Id = Guid.NewGuid().ToString(),
                ResourceRef = resourceRef,
                PageNumber = pageNumber,
                DrawElements = new List<DrawElementDto>()
            };
            // An element with the same Id is replaced: the old one is filtered out and the new one
            // appended at the end.
            page.DrawElements = (page.DrawElements ?? new List<DrawElementDto>()).Where(dto => dto.Id != drawElementDto.Id).Append(drawElementDto).ToList();
            // A count above zero from the store counts as success.
            return await store.AddOrUpdateItemAsync(page) > 0;
        }

        public async Task<bool> AddToCacheAndStore(string pageId, InstrumentAnnotationDto annotation)
        {
            // Stores the whole annotation only when MetaData has the page's key, as filled by
            // InitAnnotationsAndStore.
            if (annotation == null || !annotation.MetaData.ContainsKey(pageId))
                return false;
            return await _store.AddOrUpdateItemAsync(annotation) > 0;
        }

        public async Task<bool> RemoveFromCacheAndStore(string pageId, DrawElementDto drawElementDto)
        {
            if (!int.TryParse(pageId, out var pageNumber) || drawElementDto == null)
                return false;
            var store = Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
            var page = await store.FindBy(Mvx.IoCProvider.Resolve<IScoreContext>().ResourceId, pageNumber);
            // Returns false when the page record, its element list or an element with this Id is
            // missing; nothing is written then.
            if (page?.DrawElements == null || page.DrawElements.All(dto => dto.Id != drawElementDto.Id))
                return false;
            page.DrawElements = page.DrawElements.Where(dto => dto.Id != drawElementDto.Id).ToList();
            return await store.AddOrUpdateItemAsync(page) > 0;
        }

        public async Task<bool> ToggleSkip(int page)
        {
            // Removing with no colour clears every skip mark on the page; a mark is added only
            // when none existed, so the state flips.
            var isSkipped = !Remove(page, BookMarkType.Skip);
            if (isSkipped)
                Add(page, BookMarkType.Skip, null);
            PageSkipStateChanged?.Invoke(this, new PageSkipStateChangedArgs(page, isSkipped));
            await Flush();
            return true;
        }

        public async Task<bool> RepeatStart(int page)
        {
            // AddOnce prevents a second mark of this type on the page; Flush runs either way and
            // saves only if something is dirty.
            var added = AddOnce(page, BookMarkType.RepeatStart);
            await Flush();
            return added;
        }

        public async Task<bool> RepeatEnd(int page)
        {
            var added = AddOnce(page, BookMarkType.RepeatEnd);
            await Flush();
            return added;
        }

        public async Task<bool> DeleteBookMarkByPage(int page, BookMarkType type)
        {
            var removed = Remove(page, type);
            // Removes every mark of the type on the page, whatever its colour; only skip removals
            // raise PageSkipStateChanged.
            if (removed && type == BookMarkType.Skip)
                PageSkipStateChanged?.Invoke(this, new PageSkipStateChangedArgs(page, false));
            await Flush();
            return removed;
        }

        /// <summary>
        /// Reads the layers and bookmarks stored for the open score; without any, a bookmark layer
        /// is made and stored.
        /// </summary>
        public async Task Load()
        {
            // Reset drops any earlier score's state without saving it, so unsaved edits are lost
            // unless they were flushed before.
            Reset();
            var resourceRef = Mvx.IoCProvider.Resolve<IScoreContext>().ResourceId;
            _annotation = (await _store.FindBy(resourceRef))?.FirstOrDefault()
                          ?? new InstrumentAnnotationDto { Id = Guid.NewGuid().ToString(), ResourceRef = resourceRef };
            // The part's details name the annotation in the library's list of annotations.
            var score = ScoreMetadata;
            // Each field keeps its stored value and is filled from the score only when it is null,
            // or, for ResourceType, when it is 0.
            if (score != null)
                (_annotation.Title, _annotation.ArtistName, _annotation.Instrumentation, _annotation.Opus, _annotation.Cover, _annotation.ResourceType) = (_annotation.Title ?? score.Title,
                    _annotation.ArtistName ?? score.Artist, _annotation.Instrumentation ?? score.Instrumentation, _annotation.Opus ?? score.Opus, _annotation.Cover ?? score.Cover, _annotation.ResourceType == 0 ? score.ResourceType : _annotation.ResourceType);

            foreach (var layerDto in _annotation.Layers ?? new List<LayerDto>())
            {
                var bookmarks = new List<BookMark>();
                foreach (var dto in layerDto.Bookmarks ?? new List<BookMarkDto>())
                {
                    // An unrecognised type string leaves type at the enum's default value instead
                    // of failing the load.
                    Enum.TryParse<BookMarkType>(dto.BookMarkType, out var type);
                    var bookmark = new BookMark(dto) { Id = dto.Id, BookMarkType = type, PageNumber = dto.PageNumber, ColorHex = dto.Color };
                    // The loaded DTO object itself is kept, and ToDto later updates it in place.
                    _bookmarkDtos[bookmark] = dto;
                    bookmarks.Add(bookmark);
                }
                var layer = new Layer(layerDto.Id, layerDto.Name, layerDto.IsActive, layerDto.IsVisible, layerDto.CreatedAt, layerDto.UpdatedAt, bookmarks)
                {
                    IsTemporary = layerDto.IsProvisional
                };
                _bookmarks[layer.Id] = bookmarks;
                _layerDtos[layer.Id] = layerDto;
                _layers.Add(layer);
            }

            // The stored bookmark layer id wins; otherwise the first layer is used.
            _bookmarkLayer = _layers.FirstOrDefault(layer => layer.Id == _annotation.BookmarkLayer) ?? _layers.FirstOrDefault();
            if (_bookmarkLayer == null)
            {
                var now = DateTime.UtcNow;
                // The new default layer is active, visible and empty, with its creation and update
                // times both set to now.
                _bookmarkLayer = new Layer(Guid.NewGuid().ToString(), DefaultBookmarkLayerName, true, true, now, now, new List<BookMark>());
                _bookmarks[_bookmarkLayer.Id] = (List<BookMark>)_bookmarkLayer.Bookmarks;
                _layers.Add(_bookmarkLayer);
                // Stored at once, so a later load of the score finds this layer again.
                await Save();
            }
            BookmarkLayerChanged?.Invoke(this, EventArgs.Empty);
            OnBookmarksModified();
        }

        /// <summary>
        /// Writes the layers and their bookmarks with the score's instrument annotation.
        /// </summary>
        public async Task Save()
        {
            if (_annotation == null)
                return;
            var now = DateTime.UtcNow;
            _annotation.BookmarkLayer = _bookmarkLayer?.Id;
            // Layer DTOs are rebuilt from the in-memory layers on each save. CreatedAt survives
            // through _layerDtos, while UpdatedAt becomes now for every layer, changed or not.
            _annotation.Layers = _layers.Select(layer => new LayerDto
            {
                Id = layer.Id,
                Name = layer.Name,
                IsActive = layer.IsActive,
                IsVisible = layer.IsVisible,
                IsProvisional = layer.IsTemporary,
                CreatedAt = _layerDtos.TryGetValue(layer.Id, out var stored) ? stored.CreatedAt : now,
                UpdatedAt = now,
                Bookmarks = _bookmarks.TryGetValue(layer.Id, out var bookmarks)
                    ? bookmarks.Select(ToDto).ToList()
                    : new List<BookMarkDto>()
            }).ToList();
            await _store.AddOrUpdateItemAsync(_annotation);
            // Caching the written DTOs lets the next save keep their CreatedAt.
            foreach (var layerDto in _annotation.Layers)
                _layerDtos[layerDto.Id] = layerDto;
            _isDirty = false;
        }

        /// <summary>
        /// Saves only when something changed since the last save.
        /// </summary>
        public async Task Flush()
        {
            if (_isDirty)
                await Save();
        }

        public async Task Close()
        {
            // Flush must come before Reset, which drops the annotation and the dirty flag.
            await Flush();
            Reset();
        }

        public void ResetTemporaryFlag()
        {
            // The dirty flag is set only when at least one layer was actually temporary.
            foreach (var layer in _layers.Where(layer => layer.IsTemporary))
            {
                layer.IsTemporary = false;
                _isDirty = true;
            }
        }

        public void Reset()
        {
            // Clears all state without saving and without raising events.
            _layers.Clear();
            _bookmarks.Clear();
            _bookmarkDtos.Clear();
            _layerDtos.Clear();
            _annotation = null;
            _bookmarkLayer = null;
            _isDirty = false;
        }

        private List<BookMark> CurrentBookmarks()
        {
            // Every bookmark edit goes through here, so Toggle, ToggleSkip, RepeatStart, RepeatEnd
            // and DeleteBookMarkByPage throw until a bookmark layer exists.
            if (_bookmarkLayer == null)
                throw new InvalidOperationException("No bookmark layer is loaded.");
            return _bookmarks[_bookmarkLayer.Id];
        }

        private BookMark Add(int page, BookMarkType type, string color)
        {
            // The DTO and the bookmark share one new GUID; the DTO is recorded so that Save keeps
            // that id.
            var dto = new BookMarkDto
            {
                Id = Guid.NewGuid().ToString(),
                PageNumber = page,
                BookMarkType = type.ToString(),
                Color = color,
                CreatedAt = DateTime.UtcNow
            };
            var bookmark = new BookMark(dto) { Id = dto.Id, BookMarkType = type, PageNumber = page, ColorHex = color };
            _bookmarkDtos[bookmark] = dto;
            CurrentBookmarks().Add(bookmark);
            _isDirty = true;
            OnBookmarksModified();
            return bookmark;
        }

        private bool AddOnce(int page, BookMarkType type)
        {
            // Matches on page and type only: colour is ignored, and marks are added without one.
            if (CurrentBookmarks().Any(bookmark => bookmark.PageNumber == page && bookmark.BookMarkType == type))
                return false;
            Add(page, type, null);
            return true;
        }

        private bool Remove(int page, BookMarkType type, string color = null)
        {
            var bookmarks = CurrentBookmarks();
            // With a null colour, every mark of the type on the page is removed; otherwise only
            // those whose colour matches, ignoring case.
            var removed = bookmarks.RemoveAll(bookmark => bookmark.PageNumber == page && bookmark.BookMarkType == type
                && (color == null || string.Equals(bookmark.ColorHex, color, StringComparison.OrdinalIgnoreCase))) > 0;
            if (!removed)
                return false;
            foreach (var stale in _bookmarkDtos.Keys.Where(bookmark => !bookmarks.Contains(bookmark) && bookmark.PageNumber == page && bookmark.BookMarkType == type).ToList())
                _bookmarkDtos.Remove(stale);
            _isDirty = true;
            OnBookmarksModified();
            return true;
        }

        private BookMarkDto ToDto(BookMark bookmark)
        {
            // A bookmark with a recorded DTO reuses it, keeping its Id and CreatedAt; any other
            // bookmark gets a new Id and the current time on each save.
            var dto = _bookmarkDtos.TryGetValue(bookmark, out var stored)
                ? stored
                : new BookMarkDto { Id = Guid.NewGuid().ToString(), CreatedAt = DateTime.UtcNow };
            dto.PageNumber = bookmark.PageNumber;
            dto.BookMarkType = bookmark.BookMarkType.ToString();
            dto.Color = bookmark.ColorHex;
            return dto;
        }

        private void OnBookmarksModified()
        {
            _log?.Trace($"{nameof(BookmarkManager)}: {Bookmarks.Count()} bookmarks on layer {_bookmarkLayer?.Id}");
            // Handlers receive a copied list of the current layer's bookmarks, not the live one.
            BookmarksModified?.Invoke(this, new BookmarkModifiedEventArgs(Bookmarks.ToList()));
        }
    }
}
