using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Models.Symbols;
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

        /// <summary>
        /// The preview element of a tap symbol under the finger of the touch.
        /// </summary>
        DrawElement AddPresetToolDrawElement(SKPoint location, TapSymbol tapSymbol, long touchId);

        /// <summary>
        /// A text element of the typed text, at the place the text tool set.
        /// </summary>
        DrawElement CreateTextElement(string text, string anchorText, SKColor color, double textSize, byte alpha);

        /// <summary>
        /// Forgets the place of the text being written.
        /// </summary>
        void ResetText();

        /// <summary>
        /// The place the text tool writes at, on the current page.
        /// </summary>
        SKPoint TextPosition { get; set; }

        /// <summary>
        /// The size of the score view the elements are drawn on.
        /// </summary>
        Xamarin.Forms.Size ScoreSize { get; set; }
    }
}
