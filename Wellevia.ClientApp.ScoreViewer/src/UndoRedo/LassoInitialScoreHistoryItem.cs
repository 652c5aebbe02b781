/*
 * Undo/redo step for the first lasso selection, holding the selected elements as they were before
 * the selection changed. Write-only properties attach the delete flag and the move and
 * scale-rotate steps recorded later. Up and Down hand out delegates to private methods of this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.DynamicSymbols;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    /// <summary>
    /// Defines the history item we use in order to save the lasso selection creation the first time it occurs
    /// </summary>
    internal sealed class LassoInitialScoreHistoryItem : ScoreHistoryItemBase
    {
        private bool _isDeleteAction;
        private readonly IAnnotationManager _annotationManager;
        private readonly List<DrawElement> _initialLassoDrawElements;
        private readonly List<DrawElement> _insideElements;
        private readonly List<DrawElement> _lassoOutsideElements;

        private readonly Action<bool> _invalidateLassoProcessedData;

        private LassoMoveScoreHistoryItem _lassoMoveHistoryItem;
        private LassoScaleRotateScoreHistoryItem _lassoScaleRotateHistoryItem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LassoInitialScoreHistoryItem(IAnnotationManager annotationManager,
            List<DrawElement> initialLassoDrawElements,
            List<DrawElement> insideElements,
            List<DrawElement> lassoOutsideElements,
            Action<bool> invalidateLassoProcessedData)
        {
        }

        /// <summary>
        /// Write-only: callers can set the flag, but nothing outside can read it back.
        /// </summary>
        public bool IsDeleteAction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _isDeleteAction = value;
        }

        /// <summary>
        /// Links the move step recorded for this selection; the last value set replaces any earlier
        /// one.
        /// </summary>
        public LassoMoveScoreHistoryItem LassoSelectionMoveHistoryItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _lassoMoveHistoryItem = value;
        }

        /// <summary>
        /// Links the scale-rotate step the same way; the last value set wins.
        /// </summary>
        public LassoScaleRotateScoreHistoryItem LassoSelectionScaleRotateHistoryItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _lassoScaleRotateHistoryItem = value;
        }

        /// <summary>
        /// The first step of a lasso drag: the selected elements as they were before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LassoInitialScoreHistoryItem(List<DrawElement> initialLassoDrawElements, Utils.IDrawElementFactory drawElementFactory)
        {
            // The list reference itself is kept, not a copy, so later changes the caller makes to
            // it show through here; the factory is not stored.
            _initialLassoDrawElements = initialLassoDrawElements;
        }

        /// <summary>
        /// Each get builds a delegate bound to this instance's UpAction; callers store it and
        /// invoke it later.
        /// </summary>
        public override Action Up
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => UpAction;
        }


        /// <summary>
        /// Same as Up, but bound to DownAction.
        /// </summary>
        public override Action Down
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => DownAction;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpAction()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownAction()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReAddInitial(DrawElement x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteInitial(DrawElement x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteOutside(DrawElement x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteNewElement(DrawElement x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveAddedActionsTransform(DrawElement x)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveAddedActionsGlyphSelectionPoint(DrawElement x)
        {
        }
    }
}
