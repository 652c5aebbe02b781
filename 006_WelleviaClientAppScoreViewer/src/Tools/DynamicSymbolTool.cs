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
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
        }

        /// <summary>
        /// Drops the symbol in progress, so the next touch starts a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetDynamicSymbolData()
        {
        }
    }
}
