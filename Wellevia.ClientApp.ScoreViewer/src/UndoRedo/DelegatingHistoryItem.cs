/*
 * Undo/redo step for one DrawElement built from two callbacks: Up calls the up callback with the
 * element and Down calls the down callback, and a null callback makes that direction do nothing.
 */
using System;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    /// <summary>
    /// A history item that accepts callbacks as actions that are performed to do or undo an action of the score history
    /// </summary>
    internal sealed class DelegatingHistoryItem : ScoreHistoryItemBase
    {
        /// <summary>
        /// The same element instance is passed to whichever callback runs.
        /// </summary>
        private readonly DrawElement _drawElement;
        private readonly Action<DrawElement> _downAction;
        private Action<DrawElement> _upAction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegatingHistoryItem(DrawElement drawElement, Action<DrawElement> upAction, Action<DrawElement> downAction)
        {
            _drawElement = drawElement;
            _upAction = upAction;
            _downAction = downAction;
        }

        /// <summary>
        /// Each get returns a delegate to UpAction, which reads the callback only when it is
        /// invoked.
        /// </summary>
        public override Action Up { [MethodImpl(MethodImplOptions.NoInlining)] get => UpAction; }

        public override Action Down { [MethodImpl(MethodImplOptions.NoInlining)] get => DownAction; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownAction()
        {
            _downAction?.Invoke(_drawElement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpAction()
        {
            _upAction?.Invoke(_drawElement);
        }
    }
}
