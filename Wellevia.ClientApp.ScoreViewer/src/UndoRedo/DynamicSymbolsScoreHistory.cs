/*
 * Undo/redo step that hands back the two actions it was given, unchanged; a null action stays
 * null, so a caller invoking Up or Down directly must check it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    internal class DynamicSymbolsScoreHistory : ScoreHistoryItemBase
    {
        private Action _up;
        private Action _down;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicSymbolsScoreHistory(Action up, Action down)
        {
            _up = up;
            _down = down;
        }

        public override Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => _up; }

        public override Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => _down; }
    }
}
