using System;
using System.Collections.Generic;
using System.Linq;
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
            _lassoSelection = lassoSelection;
            _elementsToMove = elementsToMove;
            _deltaMatrix = deltaMatrix;
            base.Up = () => Transform(_deltaMatrix);
            base.Down = () => Transform(_deltaMatrix.TryInvert(out var inverse) ? inverse : SKMatrix.Identity);
        }

        /// <summary>
        /// The elements (and the lasso selection) are transformed; their pages are to be stored.
        /// </summary>
        private void Transform(SKMatrix matrix)
        {
            var annotationManager = MvvmCross.Mvx.IoCProvider.Resolve<Rendering.IAnnotationManager>();
            foreach (var element in _elementsToMove.Append(_lassoSelection).Where(element => element != null))
            {
                element.SkPath?.Transform(matrix);
                annotationManager.RequirePersistanceForPage(element.PageNumber);
            }
        }

        /// <summary>
        /// A step made of the elements as they are now: undoing or redoing it puts each element's
        /// path back to the shape it has at this moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LassoScaleRotateScoreHistoryItem(List<DrawElement> elements, Utils.IDrawElementFactory drawElementFactory)
        {
            var snapshot = elements.Select(element => (element, path: element.SkPath == null ? null : new SKPath(element.SkPath))).ToList();
            void Restore()
            {
                foreach (var (element, path) in snapshot)
                    element.SkPath = path == null ? null : new SKPath(path);
            }
            base.Up = Restore;
            base.Down = Restore;
        }

        public override Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Up; }

        public override Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Down; }
    }
}
