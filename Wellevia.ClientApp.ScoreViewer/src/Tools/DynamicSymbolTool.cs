/*
 * Turns one finger's touch sequence into a dynamic symbol on the page. A press inside the page
 * bounds, with a symbol type selected, starts the SKDynamicSymbolsHandler using the service's
 * current stroke width and color. Moves of that same touch reshape the symbol. The release
 * converts each of the handler's paths into a DrawElement on the current layer and passes it to
 * AddWithHistory. A cancel, or a later press that starts another symbol, discards the one in
 * progress. The handler's shape settings are fixed at construction, while width and color are read
 * again on each press.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.UndoRedo;
using Wellevia.ClientApp.ScoreViewer.Utils;
using Wellevia.DynamicSymbols.SkiaSharp.Extensions;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    /// <summary>
    /// Tool that draws dynamic symbols on a page from touch input.
    /// </summary>
    public class DynamicSymbolTool : ITool
    {
        private readonly IAnnotationManager _annotationManager;
        private readonly IScoreContext _scoreContext;
        private readonly IKdaViewState _viewState;
        private readonly Infrastructure.IScreenInfo _screenInfo;
        private readonly IDynamicSymbolsService _dynamicSymbolsService;
        private readonly IDrawElementFactory _drawElementFactory;
        /// <summary>
        /// Holds the geometry of the symbol while it is drawn; the same instance is reused for
        /// every symbol, so Start, Update and Cancel all act on the one in progress.
        /// </summary>
        private SKDynamicSymbolsHandler _dynamicSymbolHandler;
        /// <summary>
        /// Elements of the symbol still being drawn, committed to history once the symbol is done.
        /// </summary>
        private List<DrawElement> _dynamicSymbolInProgress;

        /// <summary>
        /// ID of the touch that started the current symbol; touches with other IDs are not added to
        /// it.
        /// </summary>
        private long _currentSymbolTouchId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicSymbolTool(
            IAnnotationManager annotationManager,
            IScoreContext scoreContext,
            IKdaViewState viewState,
            Infrastructure.IScreenInfo screenInfo,
            IDynamicSymbolsService dynamicSymbolsService,
            IDrawElementFactory drawElementFactory
            )
        {
            _annotationManager = annotationManager;
            _scoreContext = scoreContext;
            _viewState = viewState;
            _screenInfo = screenInfo;
            _dynamicSymbolsService = dynamicSymbolsService;
            _drawElementFactory = drawElementFactory;
            // Built once from the constants below, so changing a constant changes every symbol
            // this tool draws.
            _dynamicSymbolHandler = new SKDynamicSymbolsHandler(new Wellevia.DynamicSymbols.Settings.Builder()
                .SetArrowAngle(ArrowAngle)
                .SetHeadLength(HeadLength)
                .SetBracketEdgeLength(BracketEdgeLength)
                .SetDefaultSlurHeight(DefaultSlurHeight)
                .SetMaxSlurHeightMultiplier(MaxSlurHeightMultiplier)
                .SetMinSlurHeightMultiplier(MinSlurHeightMultiplier)
                .SetSlurFuncCoefficient(SlurFuncCoefficient)
                .SetSlurPullCoefficient(SlurPullCoefficient)
                .SetSlurDefaultRange(SlurDefaultRange)
                .Build());
            _dynamicSymbolInProgress = new List<DrawElement>();
        }

        // The shape of the symbols, in page units.
        private const int ArrowAngle = 30;
        private const int HeadLength = 12;
        private const int BracketEdgeLength = 10;
        private const int DefaultSlurHeight = 20;
        private const float MaxSlurHeightMultiplier = 2f;
        private const float MinSlurHeightMultiplier = 0.5f;
        private const float SlurFuncCoefficient = 1f;
        private const float SlurPullCoefficient = 0.5f;
        private const float SlurDefaultRange = 100f;

        /// <summary>
        /// A press on the page starts the selected symbol there, moves shape it, and the release
        /// places it: its paths become elements of the current layer, each with undo history.
        /// Touches of another finger are left alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            switch (touchArgs.Type)
            {
                case TouchActionType.Pressed:
                    var symbolType = _dynamicSymbolsService.SelectedSymbolType;
                    // A press is ignored if no symbol type is selected or it lands outside the
                    // page; a symbol already in progress then continues undisturbed.
                    if (symbolType == Wellevia.DynamicSymbols.Models.DynamicSymbolType.None || !pageBounds.Contains(location))
                        return;
                    // Any earlier symbol that was never released is dropped here. A press by a
                    // second finger on the page therefore takes over and discards the first
                    // finger's symbol.
                    ResetDynamicSymbolData();
                    _currentSymbolTouchId = actionId;
                    _dynamicSymbolHandler.StrokeWidth = _dynamicSymbolsService.SelectedStrokeWidth;
                    // A color string that SKColor.TryParse cannot read falls back to black rather
                    // than failing the press.
                    _dynamicSymbolHandler.Color = SKColor.TryParse(_dynamicSymbolsService.SelectedColor, out var color) ? color : SKColors.Black;
                    _dynamicSymbolHandler.Start(symbolType, location);
                    break;
                case TouchActionType.Moved:
                    // Moves from any other touch, or while the handler is not drawing, are
                    // ignored.
                    if (actionId != _currentSymbolTouchId || !_dynamicSymbolHandler.IsDrawing)
                        return;
                    _dynamicSymbolHandler.Update(location);
                    break;
                case TouchActionType.Released:
                    if (actionId != _currentSymbolTouchId || !_dynamicSymbolHandler.IsDrawing)
                        return;
                    // The release point is applied first, so the final finger position is part of
                    // the shape read just below.
                    _dynamicSymbolHandler.Update(location);
                    foreach (var element in _dynamicSymbolHandler.GetDrawElements())
                    {
                        var paint = new SKPaint { Color = element.Color, StrokeWidth = element.StrokeWidth, Style = element.Style, IsAntialias = true };
                        // Layout sizes are cast to int, which truncates; a width of 800.9 is
                        // passed as 800.
                        var drawElement = _drawElementFactory.CreateDrawElementFromPath(_annotationManager.CurrentLayerId, element.Path, paint,
                            (int)_scoreContext.LayoutSize.Width, (int)_scoreContext.LayoutSize.Height, _scoreContext.ResourceId,
                            _scoreContext.GetAnnotationSizeModifierForCurrentLayout());
                        drawElement.DrawElementType = DrawElementType.DynamicSymbol;
                        drawElement.Tool = Enums.PenSelection.DynamicSymbol;
                        _dynamicSymbolInProgress.Add(drawElement);
                    }
                    // Elements are first all converted, then added one by one; each AddWithHistory
                    // is a separate call per path, not one combined call.
                    foreach (var drawElement in _dynamicSymbolInProgress)
                        _annotationManager.AddWithHistory(drawElement);
                    // Clears the list and touch ID, so a late Moved or Released for this touch
                    // fails the guard above.
                    ResetDynamicSymbolData();
                    break;
                case TouchActionType.Cancelled:
                    ResetDynamicSymbolData();
                    break;
            }
        }

        /// <summary>
        /// Drops the symbol in progress, so the next touch starts a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetDynamicSymbolData()
        {
            _dynamicSymbolHandler.Cancel();
            _dynamicSymbolInProgress = new List<DrawElement>();
            // The Moved and Released guards compare incoming IDs against this value; together with
            // the handler's Cancel, they drop events until the next accepted press sets a new ID.
            _currentSymbolTouchId = -1;
        }
    }
}
