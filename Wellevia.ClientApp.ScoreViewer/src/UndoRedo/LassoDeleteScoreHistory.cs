/*
 * Undo/redo step whose Up and Down are the given actions, stored through the base class's
 * protected setters and read back by its getters.
 */
using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    internal class LassoDeleteScoreHistory : ScoreHistoryItemBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LassoDeleteScoreHistory(Action up, Action down)
        {
            Up = up;
            Down = down;
        }

    }
}
