using Wellevia.ClientApp.ScoreViewer.Enums;
using System;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
    /// <summary>
    /// Tracks vertical scroll offset within content bounds. The min and max flags report whether
    /// the ends have been reached.
    /// </summary>
    public interface IContentBoundsService
    {
        float CurrentDeltaYOffset { get; }
        float CanvasRectHeightWithoutMargins { get; }
        bool IsDisplayingMaxOffset { get; }
        bool IsDisplayingMinOffset { get; }
        float MaxDeltaYOffset { get; }
        bool IsAnimating { get; }

        /// <summary>
        /// The edges of the content on the canvas, in pixels; gestures keep the content on screen
        /// by them.
        /// </summary>
        float Left { get; }
        float Top { get; }
        float Right { get; }
        float Bottom { get; }

        /// <summary>
        /// The page sets the content's edges whenever its layout changes.
        /// </summary>
        void SetContentBounds(float left, float top, float right, float bottom);
        HalfPageTurnAnimatedAnchor[] VisiblePageTurnAnchor { get; }
        /// <summary>
        /// Invoked after bounds are recomputed.
        /// </summary>
        Action BoundsComputedCallback { set; }

        /// <summary>
        /// customMaxDeltaYOffset overrides MaxDeltaYOffset for this layout mode.
        /// </summary>
        void SetDeltaYOffset(float dy, float customMaxDeltaYOffset, LayoutMode layoutMode);

        /// <summary>
        /// Recomputes offsets after resize, starting from the current translation.
        /// </summary>
        void HandleWindowSizeChange(float currentTranslation);

        void MoveToCurrentOffset(float currentTranslation);

        /// <summary>
        /// Prev and Next need the rendering service to find page positions for the step.
        /// </summary>
        void MoveToPrevOffset(float currentTranslation, IRenderingService renderingService);

        void MoveToNextOffset(float currentTranslation, IRenderingService renderingService);

        void MoveToMinOffset();

        void MoveToMaxOffset();

        void Reset();
    }
}
