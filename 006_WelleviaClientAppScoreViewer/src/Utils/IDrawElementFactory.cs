using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    /// <summary>
    /// Builds DrawElement instances from three sources: a freshly drawn path, a lasso result, and a
    /// stored DTO.
    /// </summary>
    public interface IDrawElementFactory
    {
        /// <summary>
        /// The canvas size and current scale travel with the path and paint, so every call needs
        /// all three for the drawing it came from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DrawElement CreateDrawElementFromPath(string layerId, SKPath path, SKPaint paint, int canvasWidth, int canvasHeight, string resourceRef, float currentScale);
        /// <summary>
        /// Takes the intermediate lasso element together with the path generated from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DrawElement CreateLassoResultDrawElement(DrawElement intermediateLassoDrawElement, SKPath generatedPath, int canvasWidth, int canvasHeight, string layerId, string resourceRef, float currentScale);
        /// <summary>
        /// Building from a DTO needs the instrument id and page number but no canvas size or scale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        DrawElement CreateDrawElementFromDto(DrawElementDto drawElementDto, string instrumentId, int pageNumber);
    }
}
