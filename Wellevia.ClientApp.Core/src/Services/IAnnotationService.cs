/*
 * Annotation store for score resources. An InstrumentAnnotationDto is created for a KdaStoreItem
 * or fetched by resource reference, and it holds layers and draw elements for each page number.
 * Updates, deletes and bulk persists of draw elements each name both the annotation and the page.
 * Layers can be added to an annotation or deleted by resource reference and layer id, and that
 * delete reports a bool result. GetAnnotations returns AnnotationModel items rather than the DTO
 * type used everywhere else.
 */
using Wellevia.Platform.Contracts.Music;
using Refit;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IAnnotationService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<AnnotationModel>> GetAnnotations();

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<InstrumentAnnotationDto> CreateInstrumentAnnotation(KdaStoreItem resource, IList<LayerDto> layers = null, bool addDefaultLayer = true);

        /// <summary>
        /// With the defaults, the new layer is active, visible and named "Layer 1".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<LayerDto> AddLayer(InstrumentAnnotationDto annotaion, bool isActive = true, bool isVisible = true, string name = "Layer 1");

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<InstrumentAnnotationDto> GetBy(string resourceRef);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task UpdateInstrumentAnnotation(InstrumentAnnotationDto annotation);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task DeleteDrawElement(InstrumentAnnotationDto annotation, string drawElementId, int pageNumber);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task UpdateDrawElement(InstrumentAnnotationDto annotation, DrawElementDto drawElementDto, int pageNumber);

        /// <summary>
        /// freshDrawElements holds the elements to store for one page of the annotation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task PersistDrawElements(InstrumentAnnotationDto annotationDto, int pageNumber, IEnumerable<DrawElementDto> freshDrawElements);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<DrawElementDto>> GetDrawElements(string resourceRef, int pageNumber);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> DeleteLayer(string resourceRef, string layerId);

        /// <summary>
        /// Adds page annotations in bulk; layerId may be left null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task AddInstrumentPageAnnotation(InstrumentAnnotationDto annotation, IList<InstrumentPageAnnotationDto> pages, string layerId = null);

        /// <summary>
        /// Returns the page numbers recorded as skipped for the resource, as integers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<IList<int>> GetSkippedPageNumbersBy(string resourceRef);
    }
}
