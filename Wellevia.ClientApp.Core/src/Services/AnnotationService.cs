/*
 * Keeps one annotation record per resource, holding named layers and bookmarks, in one store, and
 * keeps per-page draw elements tagged with a layer id in a second store; the resource reference
 * links the two. Reads turn stored records into one model per layer for listings. Writes change a
 * record or page in memory, then save the whole object with AddOrUpdateItemAsync. Only
 * UpdateInstrumentAnnotation, SaveAnnotation and DeleteAnnotation publish a change message, after
 * their save. Draw-element writes first load or build the page through GetOrCreatePage, so a page
 * record first appears when it is saved.
 */
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Music;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Messages;

namespace Wellevia.ClientApp.Core.Services
{
    public class AnnotationService : IAnnotationService
    {
        /// <summary>
        /// Name of the viewer's skip-page bookmark type, as bookmarks store it.
        /// </summary>
        private const string SkipPageBookMarkType = "SkipPage";

        private readonly IMvxLog _log;
        private readonly IInstrumentAnnotationDataStore _instrumentAnnotationStore;
        private readonly IInstrumentPageAnnotationDataStore _instrumentPageAnnotationStore;
        private readonly IMvxMessenger _messenger;

        public AnnotationService(
            IMvxLog log,
            IInstrumentAnnotationDataStore instrumentAnnotationStore,
            IInstrumentPageAnnotationDataStore instrumentPageAnnotationStore,
            IMvxMessenger messenger)
        {
            _log = log;
            _instrumentAnnotationStore = instrumentAnnotationStore;
            _instrumentPageAnnotationStore = instrumentPageAnnotationStore;
            _messenger = messenger;
        }

        /// <summary>
        /// One entry per annotated resource (its newest layer), however many installs annotated it.
        /// </summary>
        public async Task<IList<AnnotationModel>> GetAnnotations()
        {
            // ToAnnotationModels has already sorted newest first, and GroupBy keeps source order
            // inside each group. So when a resource ref has layers from an annotation updated at
            // 09:00 and from one updated at 10:00, First keeps a layer of the 10:00 annotation.
            return ToAnnotationModels(await _instrumentAnnotationStore.GetItemsAsync()).GroupBy(x => x.InstrumentId).Select(x => x.First()).ToList();
        }

        public async Task<IList<AnnotationModel>> GetAnnotationsAsync(string resourceRef)
        {
            // Unlike GetAnnotations, every layer of every record stored under the ref is returned.
            return ToAnnotationModels(await _instrumentAnnotationStore.FindBy(resourceRef));
        }

        /// <summary>
        /// One entry per layer; layers are listed newest first by their annotation's last-modified
        /// date.
        /// </summary>
        private static IList<AnnotationModel> ToAnnotationModels(IEnumerable<InstrumentAnnotationDto> annotations)
        {
            // A record with null Layers yields no rows. Each model's Id and LayerId are both the
            // layer id. EditedAt takes the later of the layer and record timestamps: a layer at
            // 10:05 in a record at 10:00 gives 10:05. Sorting uses the record date, not EditedAt,
            // and is stable, so layers of one record keep their stored order.
            return annotations
                .SelectMany(x => x.Layers ?? new List<LayerDto>(), (a, l) => new Tuple<LayerDto, InstrumentAnnotationDto>(l, a))
                .OrderByDescending(x => x.Item2.UpdatedAt)
                .Select(x => new AnnotationModel
                {
                    Id = x.Item1.Id,
                    LayerId = x.Item1.Id,
                    LayerName = x.Item1.Name,
                    EditedAt = x.Item1.UpdatedAt > x.Item2.UpdatedAt ? x.Item1.UpdatedAt : x.Item2.UpdatedAt,
                    ArtistName = x.Item2.ArtistName,
                    Opus = x.Item2.Opus,
                    InstrumentId = x.Item2.ResourceRef,
                    CoverImage = x.Item2.Cover == null ? null : new Platform.Contracts.Content.AssetModel { Url = x.Item2.Cover },
                    Title = x.Item2.Title,
                    Instrument = x.Item2.Instrumentation,
                    ResourceType = x.Item2.ResourceType
                })
                .ToList();
        }

        public async Task<InstrumentAnnotationDto> CreateInstrumentAnnotation(KdaStoreItem resource, IList<LayerDto> layers = null, bool addDefaultLayer = true)
        {
            // A passed layers list is used as the annotation's list itself, not copied, so later
            // changes to it change the annotation.
            var annotation = new InstrumentAnnotationDto
            {
                Id = Guid.NewGuid().ToString(),
                ResourceRef = resource.Id,
                ResourceType = resource.ResourceType,
                ArtistName = resource.Artist,
                Title = resource.Title,
                Opus = resource.Opus,
                Instrumentation = resource.Instrumentation,
                Cover = resource.Cover,
                Layers = layers ?? new List<LayerDto>()
            };

            // The default layer is added only when no list is passed. An empty list stays empty,
            // as does a new list when addDefaultLayer is false.
            if (layers == null && addDefaultLayer)
            {
                annotation.Layers.Add(NewLayer(true, true, "Layer 1"));
            }

            // No change message is published here.
            await _instrumentAnnotationStore.AddOrUpdateItemAsync(annotation);
            return annotation;
        }

        /// <summary>
        /// An active new layer takes over from the layer that was active before.
        /// </summary>
        public async Task<LayerDto> AddLayer(InstrumentAnnotationDto annotaion, bool isActive = true, bool isVisible = true, string name = "Layer 1")
        {
            var layer = NewLayer(isActive, isVisible, name);
            annotaion.Layers = annotaion.Layers ?? new List<LayerDto>();

            // Every existing layer is cleared first, so the new layer ends up the only active one.
            // An inactive new layer leaves the other flags as they were.
            if (isActive)
            {
                foreach (var other in annotaion.Layers)
                {
                    other.IsActive = false;
                }
            }

            annotaion.Layers.Add(layer);
            // The annotation has already been changed in memory, so it keeps the new layer even if
            // this save throws.
            await _instrumentAnnotationStore.AddOrUpdateItemAsync(annotaion);
            return layer;
        }

        private static LayerDto NewLayer(bool isActive, bool isVisible, string name)
        {
            // A single timestamp keeps CreatedAt equal to UpdatedAt on a new layer.
            var now = DateTime.UtcNow;
            return new LayerDto
            {
                Id = Guid.NewGuid().ToString(),
                Name = name,
                IsActive = isActive,
                IsVisible = isVisible,
                CreatedAt = now,
                UpdatedAt = now,
                Bookmarks = new List<BookMarkDto>()
            };
        }

        public Task<InstrumentAnnotationDto> GetBy(string resourceRef)
        {
            return GetAnnotationAsync(resourceRef);
        }

        public async Task UpdateInstrumentAnnotation(InstrumentAnnotationDto annotation)
        {
            await _instrumentAnnotationStore.AddOrUpdateItemAsync(annotation);
            _messenger.Publish(new AnnotationsChangedMessage(this));
        }

        public async Task<string> GetAnnotationNameAsync(string resourceRef, string layerId)
        {
            var annotations = await _instrumentAnnotationStore.FindBy(resourceRef);

            // Layers of every record under the ref are searched. The result is null when no layer
            // has that id.
            return annotations
                .SelectMany(x => x.Layers ?? new List<LayerDto>(), (a, l) => new Tuple<LayerDto, InstrumentAnnotationDto>(l, a))
                .FirstOrDefault(x => x.Item1.Id == layerId)
                ?.Item1.Name;
        }

        public async Task<LayerDto> SaveAnnotation(InstrumentAnnotationDto annotation, string name, bool isActive, bool isVisible)
        {
            // With no stored record, the passed annotation is saved as it is, and its first layer
            // is the one that gets finalized.
            var existAnnotation = await GetAnnotationAsync(annotation.ResourceRef);
            var toSave = existAnnotation ?? annotation;

            LayerDto layer;
            if (existAnnotation == null)
            {
                layer = toSave.Layers.FirstOrDefault();
            }
            else
            {
                // Stored provisional layers are dropped and the first provisional layer of the
                // incoming annotation is appended. For example, stored [A, P-old] plus incoming
                // [X, P-new] saves [A, P-new] and finalizes P-new.
                var layers = existAnnotation.Layers.Where(l => !l.IsProvisional).ToList();
                var provisionalLayer = annotation.Layers.FirstOrDefault(l => l.IsProvisional);
                if (provisionalLayer != null) layers.Add(provisionalLayer);
                toSave.Layers = layers;
                layer = toSave.Layers.FirstOrDefault(l => l.IsProvisional);
            }

            // The result is null and nothing is saved when no layer was found: the incoming
            // annotation has no provisional layer, or a new one has no layers.
            if (layer == null) return null;

            layer.Name = name;
            layer.IsActive = isActive;
            layer.IsVisible = isVisible;
            layer.IsProvisional = false;

            await _instrumentAnnotationStore.AddOrUpdateItemAsync(toSave);
            _messenger.Publish(new AnnotationsChangedMessage(this));

            return layer;
        }

        public async Task<InstrumentAnnotationDto> GetAnnotationAsync(string resourceRef)
        {
            // Only the first record found is used. The callers GetBy, SaveAnnotation,
            // DeleteAnnotation and the others ignore any further record under the same ref.
            return (await _instrumentAnnotationStore.FindBy(resourceRef)).FirstOrDefault();
        }

        public async Task DeleteAnnotation(string resourceRef, string layerId)
        {
            var annotation = await GetAnnotationAsync(resourceRef);
            if (annotation?.Layers == null)
            {
                return;
            }

            // Only the layer entry is removed from the record. This method does not touch the page
            // store.
            var layer = annotation.Layers.FirstOrDefault(x => x.Id == layerId);

            if (layer == null)
            {
                return;
            }

            annotation.Layers.Remove(layer);

            await _instrumentAnnotationStore.AddOrUpdateItemAsync(annotation);
            _messenger.Publish(new AnnotationsChangedMessage(this));
        }

        public async Task<bool> DeleteLayer(string resourceRef, string layerId)
        {
            var annotation = await GetAnnotationAsync(resourceRef);
            // The id is checked here so the method can report false; DeleteAnnotation then loads
            // the record again and removes the layer.
            if (annotation?.Layers == null || annotation.Layers.All(x => x.Id != layerId))
            {
                return false;
            }

            await DeleteAnnotation(resourceRef, layerId);
            return true;
        }

        public async Task<IList<DrawElementDto>> GetDrawElementsInPage(string resourceRef, int pageNumber)
        {
            var page = await _instrumentPageAnnotationStore.FindBy(resourceRef, pageNumber);
            // A missing page or a null list gives a new empty list, which is not stored.
            return page?.DrawElements ?? new List<DrawElementDto>();
        }

        public Task<IList<DrawElementDto>> GetDrawElements(string resourceRef, int pageNumber)
        {
            return GetDrawElementsInPage(resourceRef, pageNumber);
        }

        public async Task DeleteDrawElement(InstrumentAnnotationDto annotation, string drawElementId, int pageNumber)
        {
            var page = await _instrumentPageAnnotationStore.FindBy(annotation.ResourceRef, pageNumber);
            // Nothing is saved when the page, its list or the element is missing. Only the first
            // element with that id is removed.
            var element = page?.DrawElements?.FirstOrDefault(e => e.Id == drawElementId);
            if (element == null)
            {
                return;
            }

            page.DrawElements.Remove(element);
            await _instrumentPageAnnotationStore.AddOrUpdateItemAsync(page);
        }

        /// <summary>
        /// Replaces the element with the same id, or adds it when the page does not hold it yet.
        /// </summary>
        public async Task UpdateDrawElement(InstrumentAnnotationDto annotation, DrawElementDto drawElementDto, int pageNumber)
        {
            var page = await GetOrCreatePage(annotation, pageNumber);
            // The copy is used only to find the index. It has the same order as DrawElements, so
            // the index is valid for the indexer below. The element's LayerId is saved as the
            // caller set it.
            var index = page.DrawElements.ToList().FindIndex(e => e.Id == drawElementDto.Id);
            if (index < 0)
            {
                page.DrawElements.Add(drawElementDto);
            }
            else
            {
                page.DrawElements[index] = drawElementDto;
            }

            await _instrumentPageAnnotationStore.AddOrUpdateItemAsync(page);
        }

        public Task PersistDrawElements(InstrumentAnnotationDto annotationDto, int pageNumber, IEnumerable<DrawElementDto> freshDrawElements)
        {
            return UpdateDrawElementsAsync(annotationDto.ResourceRef, annotationDto, pageNumber, freshDrawElements);
        }

        /// <summary>
        /// Elements without a layer go to the given layer, else to the active layer, else to the
        /// first layer of the annotation.
        /// </summary>
        public async Task AddInstrumentPageAnnotation(InstrumentAnnotationDto annotation, IList<InstrumentPageAnnotationDto> pages, string layerId = null)
        {
            // For example, with layerId null and layers [L1, L2(active)], loose elements get L2.
            // With no layers at all the target is null, and loose elements stay without a layer.
            var targetLayerId = layerId
                ?? annotation.Layers?.FirstOrDefault(l => l.IsActive)?.Id
                ?? annotation.Layers?.FirstOrDefault()?.Id;

            foreach (var page in pages)
            {
                // Existing page ids are kept, so pages already stored are updated rather than
                // duplicated. PageNumber comes from the input as it is.
                page.Id = page.Id ?? Guid.NewGuid().ToString();
                page.ResourceRef = annotation.ResourceRef;
                page.ResourceType = annotation.ResourceType;
                page.DrawElements = page.DrawElements ?? new List<DrawElementDto>();

                foreach (var element in page.DrawElements.Where(e => e.LayerId == null))
                {
                    element.LayerId = targetLayerId;
                }

                // Pages are saved one at a time, so if one save fails, the pages before it stay
                // stored.
                await _instrumentPageAnnotationStore.AddOrUpdateItemAsync(page);
            }
        }

        /// <summary>
        /// Pages carrying a skip-page bookmark in any layer, in ascending order.
        /// </summary>
        public async Task<IList<int>> GetSkippedPageNumbersBy(string resourceRef)
        {
            var annotation = await GetAnnotationAsync(resourceRef);

            // The type match is exact and case-sensitive. Distinct merges a page marked in several
            // layers: bookmarks on pages 5, 2 and 5 give [2, 5].
            return (annotation?.Layers ?? new List<LayerDto>())
                .SelectMany(l => l.Bookmarks ?? new List<BookMarkDto>())
                .Where(b => b.BookMarkType == SkipPageBookMarkType)
                .Select(b => b.PageNumber)
                .Distinct()
                .OrderBy(p => p)
                .ToList();
        }

        private async Task<InstrumentPageAnnotationDto> GetOrCreatePage(InstrumentAnnotationDto annotation, int pageNumber)
        {
            // A newly built page is not stored here; it exists in the store only once a caller
            // saves it.
            var page = await _instrumentPageAnnotationStore.FindBy(annotation.ResourceRef, pageNumber)
                ?? new InstrumentPageAnnotationDto
                {
                    Id = Guid.NewGuid().ToString(),
                    ResourceRef = annotation.ResourceRef,
                    ResourceType = annotation.ResourceType,
                    PageNumber = pageNumber
                };
            // Callers index and filter DrawElements without null checks, so a list is always set.
            page.DrawElements = page.DrawElements ?? new List<DrawElementDto>();
            return page;
        }

        public async Task SaveDrawElementAsync(string resourceRef, InstrumentAnnotationDto annotationDto,
            int pageNumber, string layerId, DrawElementDto drawElementDto)
        {
            // Exceptions are logged and swallowed, so callers get no sign that the save failed.
            try
            {
                var savedPageDto = await GetOrCreatePage(annotationDto, pageNumber);
                await _instrumentPageAnnotationStore.AddOrUpdateItemAsync(
                    SetLayerDrawElements(savedPageDto, drawElementDto, layerId));
            }
            catch (Exception ex)
            {
                _log.ErrorException("Failed to save draw element", ex);
            }
        }

        public async Task UpdateDrawElementsAsync(string resourceRef, InstrumentAnnotationDto annotationDto, int pageNumber, IEnumerable<DrawElementDto> freshDrawElements)
        {
            var savedPageDto = await GetOrCreatePage(annotationDto, pageNumber);
            var freshPageDto = SetPageDrawElements(annotationDto, savedPageDto, freshDrawElements);
            // A null result means there is no active layer. Then nothing is saved, not even a page
            // GetOrCreatePage just built.
            if (freshPageDto != null)
            {
                await _instrumentPageAnnotationStore.AddOrUpdateItemAsync(freshPageDto);
            }
        }

        public async Task<int> GetPageCount(string resourceRef)
        {
            // This counts stored page records for the ref, not the pages of the score.
            return (await _instrumentPageAnnotationStore.FindBy(resourceRef)).Count();
        }

        public async Task<IList<int>> GetFilledPages(string resourceRef)
        {
            var instrumentAnnotationDto = await GetAnnotationAsync(resourceRef);
            var layer = instrumentAnnotationDto?.Layers?.FirstOrDefault(l => l.IsActive);

            var pages = await _instrumentPageAnnotationStore.FindBy(resourceRef);

            // With no active layer, layer?.Id is null, so only pages holding elements with a null
            // LayerId count as filled.
            return pages.Where(p => p.DrawElements != null && p.DrawElements.Any(l => l.LayerId == layer?.Id))
                .Select(p => p.PageNumber).ToList();
        }

        /// <summary>
        /// Returns null when the annotation or its active layer is missing; nothing is saved then.
        /// </summary>
        private InstrumentPageAnnotationDto SetPageDrawElements(InstrumentAnnotationDto annotationDto, InstrumentPageAnnotationDto savingPage, IEnumerable<DrawElementDto> elements)
        {
            if (annotationDto == null)
            {
                return null;
            }
            var activeLayer = annotationDto.Layers?.FirstOrDefault(l => l.IsActive);
            if (activeLayer == null)
            {
                return null;
            }
            // The active layer's elements are replaced; those of the other layers stay.
            var freshElements = elements.ToList();
            // The caller's element objects are changed in place. For example, page {a(L1), b(L2)}
            // with active L1 and fresh {c} becomes {b, c(L1)}: other layers' elements come first.
            freshElements.ForEach(e => e.LayerId = activeLayer.Id);
            savingPage.DrawElements = savingPage.DrawElements.Where(e => e.LayerId != activeLayer.Id).Concat(freshElements).ToList();
            return savingPage;
        }

        /// <summary>
        /// Applies one toggle on a layer's elements. An element that matches the current last
        /// element of the layer is removed; a new id is appended.
        /// </summary>
        private InstrumentPageAnnotationDto SetLayerDrawElements(InstrumentPageAnnotationDto savedInstrumentPageAnnotationDto,
            DrawElementDto elements,
            string layerId)
        {
            var drawElements = savedInstrumentPageAnnotationDto.DrawElements.Where(el => el.LayerId == layerId).ToList();
            var otherElements = savedInstrumentPageAnnotationDto.DrawElements.Where(el => el.LayerId != layerId).ToList();
            // if delete action 
            if (elements == null)
            {
                // A null element means undoing the layer's last element. Last throws when the
                // layer has no elements on this page, and SaveDrawElementAsync catches that and
                // logs it.
                var lastElement = drawElements.Last();
                elements = lastElement;
            }

            // delete action
            if (string.Equals(drawElements.LastOrDefault()?.Id, elements.Id))
            {
                drawElements.RemoveAt(drawElements.Count - 1);
            }
            else if (!drawElements.Any(e => e.Id == elements.Id))
            {
                // Add new element
                elements.LayerId = layerId;
                drawElements.Add(elements);
            }

            // The layer's elements are moved behind those of all other layers.
            savedInstrumentPageAnnotationDto.DrawElements = otherElements.Concat(drawElements).ToList();
            return savedInstrumentPageAnnotationDto;
        }
    }
}
