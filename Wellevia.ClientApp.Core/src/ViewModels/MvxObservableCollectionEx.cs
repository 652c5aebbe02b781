using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// sort of fix for MvvmCross 6.3.0 - AddRange is not supported and will result in java.lang.IndexOutOfBoundsException
    /// </summary>
    public class MvxObservableCollectionEx<T> : MvxObservableCollection<T>
    {
        public MvxObservableCollectionEx()
        {
        }

        public MvxObservableCollectionEx(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>
        /// Adds all items and then raises a single Add notification carrying the whole batch and
        /// its start index.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            // A list argument is used as it is; any other sequence is copied once so it is
            // enumerated only one time.
            var toNotify = items as IList<T> ?? new List<T>(items);

            // Throws if a collection-changed handler is still running, as for the other changes in
            // this collection.
            CheckReentrancy();

            var startIndex = Count;
            foreach (var i in toNotify)
            {
                // Adding to the inner list raises no events; the notifications below stand in for
                // all of them.
                Items.Add(i);
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T>(toNotify), startIndex));
            // Count is raised by hand because adding to the inner list does not raise it.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Count"));
        }

        /// <summary>
        /// Replaces the items with the given ones, or appends them when replace is false.
        /// </summary>
        public void Update(IEnumerable<T> items, bool replace)
        {
            if (replace)
                ReplaceWith(items);
            else
                AddRange(items);
        }

        /// <summary>
        /// Makes the collection hold the given items in their order: entries that match an item
        /// stay in place of it, the others are removed, and new items are inserted.
        /// </summary>
        public void SynchronizeWith(IEnumerable<T> items, System.Func<T, T, bool> match)
        {
            var target = items as IList<T> ?? new List<T>(items);

            for (var i = Count - 1; i >= 0; i--)
            {
                var existing = this[i];
                var isKept = false;
                foreach (var item in target)
                {
                    if (match(existing, item))
                    {
                        isKept = true;
                        break;
                    }
                }

                if (!isKept)
                {
                    RemoveAt(i);
                }
            }

            for (var index = 0; index < target.Count; index++)
            {
                var existingIndex = -1;
                for (var j = index; j < Count; j++)
                {
                    if (match(this[j], target[index]))
                    {
                        existingIndex = j;
                        break;
                    }
                }

                if (existingIndex < 0)
                {
                    Insert(index, target[index]);
                }
                else if (existingIndex != index)
                {
                    Move(existingIndex, index);
                }
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
        }
    }
}
