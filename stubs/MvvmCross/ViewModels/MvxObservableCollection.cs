// Stand-in for MvvmCross (not served): observable collection with range changes.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace MvvmCross.ViewModels
{
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection()
        {
        }

        public MvxObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>Adds the items with one Reset notification.</summary>
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items.ToList())
                Items.Add(item);
            RaiseReset();
        }

        /// <summary>Replaces the whole content with the items, with one Reset notification.</summary>
        public void ReplaceWith(IEnumerable<T> items)
        {
            CheckReentrancy();
            var newItems = items.ToList();
            // Replacements made at once from two threads (a load's continuation and the view) leave one list, not both.
            lock (Items)
            {
                Items.Clear();
                foreach (var item in newItems)
                    Items.Add(item);
            }
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
