/*
 * Undo/redo step for dragging a lasso selection. Up offsets every element and the selection
 * outline by the stored delta, and Down offsets them by its negation. Each element's page is
 * marked for storing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    /// <summary>
    /// Defines the undo/redo action of an entire lasso selection move
    /// </summary>
    internal sealed class LassoMoveScoreHistoryItem : ScoreHistoryItemBase
    {
        private readonly Dictionary<string, DrawElement> _elementsToMove;
        private readonly DrawElement _lassoSelection;
        private SKPoint _deltaMove;

        /// <summary>
        /// The lambdas read _deltaMove when invoked. A value set here after construction, for
        /// example (12, 4) replacing (10, 4) as a drag goes on, is the one Up and Down apply.
        /// </summary>
        public SKPoint DeltaMove
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _deltaMove = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LassoMoveScoreHistoryItem(
           DrawElement lassoSelection, 
           Dictionary<string, DrawElement> elementsToMove, 
           SKPoint deltaMove)
        {
            _lassoSelection = lassoSelection;
            _elementsToMove = elementsToMove;
            _deltaMove = deltaMove;
            base.Up = () => Move(_deltaMove);
            base.Down = () => Move(new SKPoint(-_deltaMove.X, -_deltaMove.Y));
        }

        /// <summary>
        /// The elements (and the lasso selection) move by the offset; their pages are to be stored.
        /// </summary>
        private void Move(SKPoint offset)
        {
            // The annotation manager is resolved from the MvvmCross container on each call rather
            // than held in a field.
            var annotationManager = MvvmCross.Mvx.IoCProvider.Resolve<Rendering.IAnnotationManager>();
            // The selection is appended after the elements, and nulls are skipped. An element with
            // no path is not moved, but its page is still marked.
            foreach (var element in _elementsToMove.Values.Append(_lassoSelection).Where(element => element != null))
            {
                element.SkPath?.Offset(offset);
                annotationManager.RequirePersistanceForPage(element.PageNumber);
            }
        }

        public override Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Up; }

        public override Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Down; }
    }
}
