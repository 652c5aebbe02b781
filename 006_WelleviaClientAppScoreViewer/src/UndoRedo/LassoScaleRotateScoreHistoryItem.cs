using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    /// <summary>
    /// Defines the undo/redo action of an entire lasso selection scale and rotation
    /// </summary>
    internal sealed class LassoScaleRotateScoreHistoryItem : ScoreHistoryItemBase
    {
        private readonly List<DrawElement> _elementsToMove;
        private readonly DrawElement _lassoSelection;
        private SKMatrix _deltaMatrix;

        /// <summary>
        /// The whole scale and rotation is held as one matrix change and can be updated after
        /// creation.
        /// </summary>
        public SKMatrix DeltaMatrix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _deltaMatrix = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LassoScaleRotateScoreHistoryItem(
            DrawElement lassoSelection,
            List<DrawElement> elementsToMove,
            SKMatrix deltaMatrix)
        {
        }

        public override Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Up; }

        public override Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Down; }
    }
}
