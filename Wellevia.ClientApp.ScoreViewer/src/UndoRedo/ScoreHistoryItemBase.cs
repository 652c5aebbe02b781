/*
 * Undo/redo step as two actions, Up to apply and Down to revert, set by subclasses.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    internal abstract class ScoreHistoryItemBase
    {
        public virtual Action Up { get; protected set; }

        public virtual Action Down { get; protected set; }
    }
}
