/*
 * Builds the DrawElement objects that the score viewer draws: from freshly drawn SkiaSharp paths,
 * from lasso results, from tapped preset symbols, from text, and from stored DTOs. Elements made
 * live get a new id, the UTC time, the view state's page, and the screen's scale and resolution at
 * that moment. Elements rebuilt from DTOs keep their stored id, time and screen data. The symbol
 * and text builders go through CreateDrawElementFromPath and size their canvas from ScoreSize, so
 * callers set ScoreSize, and for text also TextPosition, before calling them.
 */
using System;
using SkiaSharp;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Models.Symbols;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    /// <summary>
    /// Keeps the view state and screen information passed in, for building draw elements.
    /// </summary>
    public class DrawElementFactory : IDrawElementFactory
    {
        /// <summary>
        /// Read on each creation, so an element records the page and screen current when it was
        /// made, not when the factory was built.
        /// </summary>
        private readonly IKdaViewState _kdaViewState;
        private readonly IScreenInfo _screenInfo;

        public DrawElementFactory(IKdaViewState kdaViewState, IScreenInfo screenInfo)
        {
            _kdaViewState = kdaViewState;
            _screenInfo = screenInfo;
        }

        /// <summary>
        /// A new element on the current page of the view, with the screen it was drawn on.
        /// </summary>
        public DrawElement CreateDrawElementFromPath(string layerId, SKPath path, SKPaint paint, int canvasWidth, int canvasHeight, string resourceRef, float currentScale)
        {
            // The paint is cloned, so later changes to the caller's paint leave the element
            // unchanged, but the path is stored as passed and stays shared with the caller. A
            // focused page wins; with none focused, the view's current page is used.
            return new DrawElement
            {
                Id = Guid.NewGuid().ToString(),
                TimeAdded = DateTime.UtcNow,
                LayerId = layerId,
                SkPath = path,
                SkPaint = paint?.Clone(),
                PageNumber = _kdaViewState.CurrentFocusedPageNumber ?? _kdaViewState.CurrentPage,
                CanvasWidth = canvasWidth,
                CanvasHeight = canvasHeight,
                ResourceRef = resourceRef,
                CanvasScale = currentScale,
                ScreenScale = _screenInfo.Scale,
                ScreenResolutionWidth = _screenInfo.Width,
                ScreenResolutionHeight = _screenInfo.Height
            };
        }

        /// <summary>
        /// The element a lasso operation leaves: the intermediate element's look with the generated
        /// path, as a new element.
        /// </summary>
        public DrawElement CreateLassoResultDrawElement(DrawElement intermediateLassoDrawElement, SKPath generatedPath, int canvasWidth, int canvasHeight, string layerId, string resourceRef, float currentScale)
        {
            // Fields not reassigned below come from the intermediate element's clone.
            var element = (DrawElement)intermediateLassoDrawElement.Clone();
            element.Id = Guid.NewGuid().ToString();
            element.TimeAdded = DateTime.UtcNow;
            element.SkPath = generatedPath;
            // Gives the result its own paint object, separate from the intermediate element's.
            element.SkPaint = intermediateLassoDrawElement.SkPaint?.Clone();
            element.LayerId = layerId;
            element.CanvasWidth = canvasWidth;
            element.CanvasHeight = canvasHeight;
            element.ResourceRef = resourceRef;
            element.CanvasScale = currentScale;
            element.ScreenScale = _screenInfo.Scale;
            element.ScreenResolutionWidth = _screenInfo.Width;
            element.ScreenResolutionHeight = _screenInfo.Height;
            return element;
        }

        /// <summary>
        /// Origin for the next text element; callers set it before calling CreateTextElement.
        /// </summary>
        public SKPoint TextPosition { get; set; }

        public Xamarin.Forms.Size ScoreSize { get; set; }

        /// <summary>
        /// A filled dot of the symbol's size and colour at the location.
        /// </summary>
        public DrawElement AddPresetToolDrawElement(SKPoint location, TapSymbol tapSymbol, long touchId)
        {
            var path = new SKPath();
            // The radius is half the symbol size but at least 1, so size 10 gives radius 5 and
            // size 0 or 1 still draws radius 1.
            path.AddCircle(location.X, location.Y, Math.Max(1, tapSymbol.Size / 2));
            // No layer or resource reference, canvas size truncated from ScoreSize, and a scale of
            // 1.
            var element = CreateDrawElementFromPath(null, path, new SKPaint { Color = tapSymbol.Color, Style = SKPaintStyle.Fill, IsAntialias = true },
                (int)ScoreSize.Width, (int)ScoreSize.Height, null, 1);
            element.DrawElementType = DrawElementType.TapSymbol;
            element.SkPoint = location;
            element.Tool = PenSelection.PresetSymbol;
            return element;
        }

        /// <summary>
        /// The text at TextPosition, in the colour (with the alpha) and size.
        /// </summary>
        public DrawElement CreateTextElement(string text, string anchorText, SKColor color, double textSize, byte alpha)
        {
            // The alpha argument replaces the colour's own alpha.
            var paint = new SKPaint { Color = color.WithAlpha(alpha), TextSize = (float)textSize, IsAntialias = true, Style = SKPaintStyle.Fill };
            // The text becomes glyph outlines, placed with TextPosition as the starting point.
            var path = paint.GetTextPath(text, TextPosition.X, TextPosition.Y);
            var element = CreateDrawElementFromPath(null, path, paint, (int)ScoreSize.Width, (int)ScoreSize.Height, null, 1);
            element.DrawElementType = DrawElementType.Text;
            element.Text = text;
            element.SkPoint = TextPosition;
            element.Tool = PenSelection.Text;
            return element;
        }

        public void ResetText()
        {
            // Puts the text origin back at (0, 0).
            TextPosition = SKPoint.Empty;
        }

        /// <summary>
        /// Rebuilds a stored element: its path from the SVG path data, its paint from the stored
        /// colour, width, blend mode, style and typeface.
        /// </summary>
        public DrawElement CreateDrawElementFromDto(DrawElementDto drawElementDto, string instrumentId, int pageNumber)
        {
            // Empty SVG data, or a null parse result, gives an empty path, so the element never
            // holds a null path.
            var path = string.IsNullOrEmpty(drawElementDto.Svg) ? new SKPath() : SKPath.ParseSvgPathData(drawElementDto.Svg) ?? new SKPath();
            // A missing or unknown name leaves the SkiaSharp default fill type; the checks below
            // treat blend mode and style the same way.
            if (Enum.TryParse<SKPathFillType>(drawElementDto.PathFillType, out var fillType))
                path.FillType = fillType;

            var paint = new SKPaint
            {
                StrokeWidth = drawElementDto.StrokeWidth,
                TextSize = drawElementDto.TextSize,
                IsAntialias = drawElementDto.IsAntiAlias
            };
            // A colour string that is empty or fails to parse keeps the paint's default colour.
            if (!string.IsNullOrEmpty(drawElementDto.Color) && SKColor.TryParse(drawElementDto.Color, out var color))
                paint.Color = color;
            if (Enum.TryParse<SKBlendMode>(drawElementDto.BlendMode, out var blendMode))
                paint.BlendMode = blendMode;
            if (Enum.TryParse<SKPaintStyle>(drawElementDto.Style, out var style))
                paint.Style = style;
            // A typeface is looked up by its family name.
            if (!string.IsNullOrEmpty(drawElementDto.Typeface))
                paint.Typeface = SKTypeface.FromFamilyName(drawElementDto.Typeface);

            // ResourceRef and PageNumber come from the arguments rather than the DTO. The stored
            // tool number is cast as is, so a value that names no PenSelection member maps to a
            // Path element.
            return new DrawElement
            {
                Id = drawElementDto.Id,
                TimeAdded = drawElementDto.TimeAdded,
                LayerId = drawElementDto.LayerId,
                SkPath = path,
                SkPaint = paint,
                Text = drawElementDto.Text,
                SkPoint = new SKPoint(drawElementDto.X, drawElementDto.Y),
                IsSmartPen = drawElementDto.IsSmartPen,
                IsSimplified = drawElementDto.IsSimplified,
                ResourceRef = instrumentId,
                PageNumber = pageNumber,
                CanvasWidth = drawElementDto.CanvasWidth,
                CanvasHeight = drawElementDto.CanvasHeight,
                Version = drawElementDto.Version,
                CanvasScale = drawElementDto.CanvasScale,
                ScreenScale = drawElementDto.ScreenScale,
                ScreenResolutionWidth = drawElementDto.ScreenResolutionWidth,
                ScreenResolutionHeight = drawElementDto.ScreenResolutionHeight,
                Tool = (PenSelection)drawElementDto.Tool,
                // The kind of element follows the tool that made it (a text comes back as a text).
                DrawElementType = (PenSelection)drawElementDto.Tool switch
                {
                    PenSelection.Text => DrawElementType.Text,
                    PenSelection.PresetSymbol => DrawElementType.TapSymbol,
                    PenSelection.DynamicSymbol => DrawElementType.DynamicSymbol,
                    _ => DrawElementType.Path
                },
                PresetSymbolId = drawElementDto.PresetSymbolId
            };
        }
    }
}
