/*
 * Undo/redo step that offsets one element's path by a fixed point; a null element or path makes
 * both directions do nothing.
 */
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    internal sealed class MoveScoreHistoryItem : ScoreHistoryItemBase
    {
        private DrawElement _drawElement;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MoveScoreHistoryItem(DrawElement element, SKPoint movePoint)
        {
            _drawElement = element;
            // Up moves the element by the point again, Down moves it back.
            base.Up = () => _drawElement?.SkPath?.Offset(movePoint);
            // For movePoint (5, -3), Down offsets by (-5, 3), so Up followed by Down leaves the
            // path where it started.
            base.Down = () => _drawElement?.SkPath?.Offset(-movePoint.X, -movePoint.Y);
        }

        public override System.Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Up; }

        public override System.Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => base.Down; }
    }
}
