using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.UndoRedo
{
    /// <summary>
    /// Undo and redo stacks; SyncRoot lets callers lock around sequences of calls.
    /// </summary>
    internal class ScoreHistory
    {
        /// <summary>
        /// The stacks are only created when first used.
        /// </summary>
        private readonly System.Lazy<Stack<ScoreHistoryItemBase>> _lazyUndoStack;
        private readonly System.Lazy<Stack<ScoreHistoryItemBase>> _lazyRedoStack;
        private readonly object _syncRoot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScoreHistory()
        {
        }

        public bool UndoAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool RedoAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public object SyncRoot { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool HasChanges { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Undo()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Redo()
        {
        }

        /// <summary>
        /// executeUp decides whether the item's Up action runs now or the change is just recorded
        /// as already done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterItem(ScoreHistoryItemBase action, bool executeUp)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterItem(ScoreHistoryItemBase action)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Forget()
        {
        }

        /// <summary>
        /// Drops the redo stack, as a newly recorded action does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearRedoHistory() { }

        /// <summary>
        /// Drops the latest undo item without running its Down action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForgetLast() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugStackCounts() { }
    }
}
