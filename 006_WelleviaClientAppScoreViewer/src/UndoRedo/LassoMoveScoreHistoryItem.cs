using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Keyed by string so each element is moved only once, even if it is listed twice.
        /// </summary>
        private readonly Dictionary<string, DrawElement> _elementsToMove;
        private readonly DrawElement _lassoSelection;
        private SKPoint _deltaMove;

        /// <summary>
        /// Can be changed after the item is registered, so a drag in progress can update its total
        /// offset.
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
        }

        public override Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Up; }

        public override Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Down; }
    }
}
