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

namespace Wellevia.ClientApp.Core.Services
{
    public class AnnotationService : IAnnotationService
    {
        private readonly IMvxLog _log;
        private readonly IInstrumentAnnotationDataStore _instrumentAnnotationStore;
        private readonly IInstrumentPageAnnotationDataStore _instrumentPageAnnotationStore;

        public AnnotationService(
            IMvxLog log,
            IInstrumentAnnotationDataStore instrumentAnnotationStore,
            IInstrumentPageAnnotationDataStore instrumentPageAnnotationStore)
        {
            _log = log;
            _instrumentAnnotationStore = instrumentAnnotationStore;
            _instrumentPageAnnotationStore = instrumentPageAnnotationStore;
        }

        public async Task<IList<AnnotationModel>> GetAnnotationsAsync(string resourceRef)
        {
            var annotations = await _instrumentAnnotationStore.GetAsync(resourceRef);

            // Layers are listed newest first by their annotation's last-modified date. Bookmark
            // page numbers are stored zero-based and shown one-based, so a stored page 0 becomes
            // 1. A bookmark with no pages gives FirstOrDefault 0 and so shows as page 1.
            return annotations
                .SelectMany(x => x.Layers, (a, l) => new Tuple<LayerDto, InstrumentAnnotationDto>(l, a))
                .OrderByDescending(x => x.Item2.LastModifiedDate)
                .Select(x => new AnnotationModel
                {
                    Name = x.Item1.Name,
                    IsVisible = x.Item1.IsVisible,
                    IsActive = x.Item1.IsActive,
                    LmdTicks = x.Item2.LastModifiedDate.Ticks,
                    Id = x.Item1.Id,
                    BookmarkPageNumbers = x.Item1.BookMarks.Where(b => b.IsBookmarked).Select(b => b.Pages.FirstOrDefault())
                        .OrderBy(the => the).Select(p => p + 1).ToList()
                })
                .ToList();
        }

        public async Task<string> GetAnnotationNameAsync(string resourceRef, string layerId)
        {
            var annotations = await _instrumentAnnotationStore.GetAsync(resourceRef);

            return annotations
                .SelectMany(x => x.Layers, (a, l) => new Tuple<LayerDto, InstrumentAnnotationDto>(l, a))
                .FirstOrDefault(x => x.Item1.Id == layerId)
                ?.Item1.Name;
        }

        /// <summary>
        /// Only one annotation per resource is stored. When one already exists, its committed
        /// layers are kept and the first provisional layer of the incoming annotation is appended
        /// to them.
        /// </summary>
        public async Task<LayerDto> SaveAnnotation(InstrumentAnnotationDto annotation, string name, bool isActive, bool isVisible)
        {
            var existAnnotation = await _instrumentAnnotationStore.GetSingleAsync(annotation.ResourceRef);
            var toSave = existAnnotation ?? annotation;

            LayerDto layer;
            if (existAnnotation == null)
            {
                layer = toSave.Layers.FirstOrDefault();
            }
            else
            {
                // Any provisional layers left in the stored annotation are dropped so that at most
                // one provisional layer is saved.
                var layers = existAnnotation.Layers.Where(l2 => !l2.IsProvisional).ToList();
                layers.Add(annotation.Layers.FirstOrDefault(l3 => l3.IsProvisional));
                toSave.Layers = layers;
                layer = toSave.Layers.FirstOrDefault(l => l.IsProvisional);
            }

            // If no layer was found (for example, the incoming annotation has no layers), nothing
            // is saved and null is returned.
            if (layer == null) return null;

            layer.Name = name;
            layer.IsActive = isActive;
            layer.IsVisible = isVisible;
            // Clearing the flag commits the layer, so a later save will keep it instead of
            // discarding it as provisional.
            layer.IsProvisional = false;

            await _instrumentAnnotationStore.SaveAsync(toSave);

            return layer;
        }

        public Task<InstrumentAnnotationDto> GetAnnotationAsync(string resourceRef)
        {
            return _instrumentAnnotationStore.GetSingleAsync(resourceRef);
        }

        public async Task DeleteAnnotation(string resourceRef, string layerId)
        {
            // A missing annotation, or one without layers, or an unknown layer id is a silent
            // no-op.
            var annotation = await _instrumentAnnotationStore.GetSingleAsync(resourceRef);
            if (annotation?.Layers == null)
            {
                return;
            }

            var layer = annotation.Layers.FirstOrDefault(x => x.Id == layerId);

            if (layer == null)
            {
                return;
            }

            annotation.Layers.Remove(layer);

            await _instrumentAnnotationStore.SaveAsync(annotation);
        }

        public Task<IList<DrawElementDto>> GetDrawElementsInPage(string resourceRef, int pageNumber)
        {
            return _instrumentPageAnnotationStore.GetDrawElementsAsync(resourceRef, pageNumber);
        }

        public async Task SaveDrawElementAsync(string resourceRef, InstrumentAnnotationDto annotationDto,
            int pageNumber, string layerId, DrawElementDto drawElementDto)
        {
            // Failures are logged and swallowed, so callers never see a save error here.
            try
            {
                var savedPageDto = await _instrumentPageAnnotationStore.GetAsync(resourceRef, pageNumber);
                await _instrumentPageAnnotationStore.SaveAsync(annotationDto, pageNumber,
                    SetLayerDrawElements(savedPageDto, drawElementDto, layerId));
            }
            catch (Exception ex)
            {
                _log.ErrorException("Failed to save draw element", ex);
            }
        }

        public async Task UpdateDrawElementsAsync(string resourceRef, InstrumentAnnotationDto annotationDto, int pageNumber, IEnumerable<DrawElementDto> freshDrawElements)
        {
            var freshPageDto = SetPageDrawElements(annotationDto, pageNumber, freshDrawElements);
            await _instrumentPageAnnotationStore.SaveAsync(freshPageDto, pageNumber);
        }

        public Task<int> GetPageCount(string resourceRef)
        {
            return _instrumentPageAnnotationStore.GetPageCount(resourceRef);
        }

        /// <summary>
        /// Only pages containing the active layer are returned. If there is no active layer, the id
        /// compared is null.
        /// </summary>
        public async Task<IList<int>> GetFilledPages(string resourceRef)
        {
            var instrumentAnnotationDto = await _instrumentAnnotationStore.GetSingleAsync(resourceRef);
            var layer = instrumentAnnotationDto?.Layers.FirstOrDefault(l => l.IsActive);

            // The arguments 1 and -1 are passed as the page range to read all pages.
            var pages = await _instrumentPageAnnotationStore.GetAsync(resourceRef, 1, -1);

            return pages.Where(p => p.Layers.Any(l => l.Id == layer?.Id))
                .Select(p => p.PageNumber).ToList();
        }

        /// <summary>
        /// Returns null when the page or its active layer is missing; the null is still passed on
        /// to the store's save.
        /// </summary>
        private InstrumentAnnotationDto SetPageDrawElements(InstrumentAnnotationDto annotationDto, int numberOfPage, IEnumerable<DrawElementDto> elements)
        {
            if (annotationDto == null)
            {
                return null;
            }
            var savingPage = annotationDto.PageAnnotations.FirstOrDefault(p => p.PageNumber == numberOfPage);
            if (savingPage == null)
            {
                return null;
            }
            var activeLayer = savingPage.Layers.FirstOrDefault(l => l.IsActive);
            if (activeLayer == null)
            {
                return null;
            }
            activeLayer.DrawElements = elements.ToList();
            return annotationDto;
        }

        /// <summary>
        /// Applies one toggle on a layer's elements. An element that matches the current last
        /// non-selector element is removed; a new id is appended; a selector is kept at most once
        /// and always placed last.
        /// </summary>
        private InstrumentPageAnnotationDto SetLayerDrawElements(InstrumentPageAnnotationDto savedInstrumentPageAnnotationDto,
            DrawElementDto elements,
            string layerId)
        {
            var layer = savedInstrumentPageAnnotationDto.Layers.FirstOrDefault(l => l.Id == layerId);
            if (layer == null)
                return null;

            // The selector is taken out here and added back at the end, so it always stays after
            // the drawn elements.
            var drawElements = layer.DrawElements.Where(el => el.Type != Model.Drawing.Type.Selector.ToString()).ToList();
            var selector = layer.DrawElements.FirstOrDefault(el => el.Type == Model.Drawing.Type.Selector.ToString());
            // if delete action 
            if (elements == null)
            {
                // A null element means undo the last drawn element. Last() throws when the layer
                // has no drawn elements, and the exception is caught in SaveDrawElementAsync.
                var lastElement = drawElements.Last();
                elements = lastElement;
            }

            // delete action
            if (string.Equals(drawElements.LastOrDefault()?.Id, elements.Id) &&
                elements.Type != Model.Drawing.Type.Selector.ToString())
            {
                drawElements.RemoveAt(drawElements.Count - 1);
            }
            else if (!drawElements.Any(e => e.Id == elements.Id || elements.Type == Model.Drawing.Type.Selector.ToString()))
            {
                // Add new element
                drawElements.Add(elements);
            }

            if (selector != null)
            {
                drawElements.Add(selector);
            }
            
            layer.DrawElements = drawElements;
            return savedInstrumentPageAnnotationDto;
        }
    }
}
