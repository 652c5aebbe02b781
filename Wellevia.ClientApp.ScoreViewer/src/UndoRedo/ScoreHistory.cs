/*
 * Keeps undo and redo stacks of history items behind one lock. RegisterItem pushes a new item,
 * optionally running its Up first, and clears the redo stack. Undo moves the top item to the redo
 * stack and runs its Down; Redo does the reverse and runs Up. Every callback runs after the lock
 * is released, so Up and Down may call back into this history.
 */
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
            _lazyUndoStack = new System.Lazy<Stack<ScoreHistoryItemBase>>(() => new Stack<ScoreHistoryItemBase>());
            _lazyRedoStack = new System.Lazy<Stack<ScoreHistoryItemBase>>(() => new Stack<ScoreHistoryItemBase>());
            _syncRoot = new object();
        }

        /// <summary>
        /// Reading IsValueCreated first avoids creating a stack just to ask for its count. The lock
        /// is a Monitor, which is reentrant, so Undo can call this while already holding it.
        /// </summary>
        public bool UndoAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get { lock (_syncRoot) return _lazyUndoStack.IsValueCreated && _lazyUndoStack.Value.Count > 0; } }

        public bool RedoAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get { lock (_syncRoot) return _lazyRedoStack.IsValueCreated && _lazyRedoStack.Value.Count > 0; } }
        public object SyncRoot { [MethodImpl(MethodImplOptions.NoInlining)] get => _syncRoot; }

        /// <summary>
        /// True exactly when undo is available; after Forget, or after undoing every item, it
        /// becomes false.
        /// </summary>
        public bool HasChanges { [MethodImpl(MethodImplOptions.NoInlining)] get => UndoAvailable; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Undo()
        {
            ScoreHistoryItemBase item;
            lock (_syncRoot)
            {
                if (!UndoAvailable)
                    return;
                // The item is moved to the redo stack before Down runs. If Down throws, the item
                // stays on the redo stack even though its undo never took effect.
                item = _lazyUndoStack.Value.Pop();
                _lazyRedoStack.Value.Push(item);
            }
            // A null Down is skipped, but the item has still moved between stacks.
            item.Down?.Invoke();
            DebugStackCounts();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Redo()
        {
            ScoreHistoryItemBase item;
            lock (_syncRoot)
            {
                if (!RedoAvailable)
                    return;
                item = _lazyRedoStack.Value.Pop();
                _lazyUndoStack.Value.Push(item);
            }
            item.Up?.Invoke();
            DebugStackCounts();
        }

        /// <summary>
        /// executeUp decides whether the item's Up action runs now or the change is just recorded
        /// as already done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterItem(ScoreHistoryItemBase action, bool executeUp)
        {
            if (action == null)
                return;
            // Up runs before the push and outside the lock. If it throws, the item is never
            // recorded and the redo stack is left as it was.
            if (executeUp)
                action.Up?.Invoke();
            lock (_syncRoot)
            {
                _lazyUndoStack.Value.Push(action);
                // A new step makes the undone steps unreachable.
                if (_lazyRedoStack.IsValueCreated)
                    _lazyRedoStack.Value.Clear();
            }
            DebugStackCounts();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterItem(ScoreHistoryItemBase action)
        {
            // Records the item as already done, without running Up.
            RegisterItem(action, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Forget()
        {
            // Drops both stacks without running any Down or Up, so the recorded changes stay in
            // place.
            lock (_syncRoot)
            {
                if (_lazyUndoStack.IsValueCreated)
                    _lazyUndoStack.Value.Clear();
                if (_lazyRedoStack.IsValueCreated)
                    _lazyRedoStack.Value.Clear();
            }
        }

        /// <summary>
        /// Drops the redo stack, as a newly recorded action does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearRedoHistory()
        {
            lock (_syncRoot)
                if (_lazyRedoStack.IsValueCreated)
                    _lazyRedoStack.Value.Clear();
        }

        /// <summary>
        /// Drops the latest undo item without running its Down action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForgetLast()
        {
            // Leaves the redo stack untouched; a dropped item cannot be undone or redone
            // afterwards.
            lock (_syncRoot)
                if (UndoAvailable)
                    _lazyUndoStack.Value.Pop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugStackCounts()
        {
            // The counts show 0 for a stack that was never created, without forcing its creation.
            lock (_syncRoot)
                System.Diagnostics.Debug.WriteLine($"ScoreHistory undo: {(_lazyUndoStack.IsValueCreated ? _lazyUndoStack.Value.Count : 0)} redo: {(_lazyRedoStack.IsValueCreated ? _lazyRedoStack.Value.Count : 0)}");
        }
    }
}
