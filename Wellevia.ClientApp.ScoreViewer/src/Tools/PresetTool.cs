/*
 * Shows a magnifying-lens preview of a tap symbol while the finger is down, using the Color and
 * Size set by callers. Press and move call DisplayLens. DisplayLens scales the location on
 * high-density screens, creates a preview element through the factory when needed and moves the
 * lens view. Release or cancel calls Reset, which hides the magnifier and drops the preview
 * element.
 */
using System;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Models.Symbols;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.SkiaExtensions;
using Wellevia.ClientApp.ScoreViewer.Utils;
using SkiaSharp;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    public class PresetTool : ITool
    {
        private readonly IAnnotationManager _annotationManager;
        private readonly IRenderingService _renderingService;
        private readonly IScoreContext _scoreContext;
        private readonly IScreenInfo _screenInfo;
        private readonly IDrawElementFactory _drawElementFactory;
        private readonly IKdaViewState _viewState;

        /// <summary>
        /// The touch id the current preview element was created for; a different current touch id
        /// makes DisplayLens create a new element.
        /// </summary>
        private long _currentSymbolTouchId;
        private DrawElement _presetSymbolDrawElement;
        private SKColor _color;
        private float _size;

        public PresetTool(
            IAnnotationManager annotationManager,
            IRenderingService renderingService,
            IScoreContext scoreContext,
            IKdaViewState viewState,
            IScreenInfo screenInfo,
            IDrawElementFactory drawElementFactory)
        {
            _annotationManager = annotationManager;
            _renderingService = renderingService;
            _scoreContext = scoreContext;
            _viewState = viewState;
            _screenInfo = screenInfo;
            this._drawElementFactory = drawElementFactory;
        }

        public SKColor Color
        {
            set => _color = value;
        }

        public float Size
        {
            set => _size = value;
        }

        public void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds)
        {
            switch (touchArgs.Type)
            {
                case TouchActionType.Pressed:
                case TouchActionType.Moved:
                    DisplayLens(location);
                    break;

                case TouchActionType.Released:
                    Reset();
                    break;

                case TouchActionType.Cancelled:
                    Reset();
                    break;
            }
        }

        /// <summary>
        /// Dropping the reference after destroying its path makes the next DisplayLens create a
        /// fresh element.
        /// </summary>
        public void Reset()
        {
            _renderingService.MagnifyingGlassVisibility = false;
            _presetSymbolDrawElement?.DestroyPath();
            _presetSymbolDrawElement = null;
        }

        private void DisplayLens(SKPoint location)
        {
            var tapSymbol = new TapSymbol(_size, _color);

            // Above a scale factor of 1.5, location and symbol size are divided by it: factor 2
            // turns (400,300) into (200,150) and size 20 into 10. Factors of 1.5 or less leave
            // both as they are.
            if (_screenInfo.ImageScaleFactor > 1.5f)
            {
                location.X *= 1 / _screenInfo.ImageScaleFactor;
                location.Y *= 1 / _screenInfo.ImageScaleFactor;
                tapSymbol.Size = tapSymbol.Size / (_screenInfo.ImageScaleFactor);
            }

            // A new preview element is made when the current one's path was destroyed or the touch
            // differs from the one it was created for.
            if ((_presetSymbolDrawElement != null && _presetSymbolDrawElement.IsPathDestroyed) ||
                _currentSymbolTouchId != _scoreContext.CurrentTouchId)
            {
                _currentSymbolTouchId = _scoreContext.CurrentTouchId;
                _presetSymbolDrawElement = _drawElementFactory.AddPresetToolDrawElement(location, tapSymbol,
                    _currentSymbolTouchId);
                _presetSymbolDrawElement.IsUnderMagnifyingLens = true;
            }

            _presetSymbolDrawElement?.DestroyPath();
            // The lens view follows the location after any density scaling above.
            _renderingService.PresetToolZoomViewPositionUpdated(location);
        }
    }
}
