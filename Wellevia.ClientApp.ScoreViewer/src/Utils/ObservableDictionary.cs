/*
 * Wraps a Dictionary so that changes made through it raise CollectionChanged and PropertyChanged,
 * letting bound views refresh. The indexer setter, both Add overloads, both Remove overloads and
 * Clear write to the inner dictionary and then call one notifying routine. Reads go straight to
 * the inner dictionary and raise nothing. Edits to the stored values themselves raise nothing
 * until NotifyDictionaryChanged is called.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;

namespace Wellevia.ClientApp.ScoreViewer.Utils
{
    [DebuggerDisplay("Count={Count}")]
    public sealed partial class ObservableDictionary<TKey, TValue>
        : ICollection<KeyValuePair<TKey, TValue>>, IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// The only storage. Keys and Values hand out its live collections, so they reflect later
        /// changes but cannot be edited, because Dictionary's key and value collections are
        /// read-only.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dictionary;

        #region Constructors

        public ObservableDictionary()
        {
            _dictionary = new Dictionary<TKey, TValue>();
        }

        /// <summary>
        /// Copies the given entries into a new dictionary with the default key comparer, so later
        /// changes to the source are not seen here. A null source throws, and the initial entries
        /// raise no events.
        /// </summary>
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary)
        {
            _dictionary = new Dictionary<TKey, TValue>(dictionary);
        }

        #endregion

        #region Public members
        /// <summary>
        /// Both events are raised synchronously on the thread that makes the change.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Lets callers raise a full refresh after changing values in place, which does not notify
        /// by itself.
        /// </summary>
        public void NotifyDictionaryChanged()
        {
            NotifyObserversOfChange();
        }

        /// <summary>
        /// Every change raises Reset rather than a fine-grained action, along with change events
        /// for Count, Item[], Keys and Values, so observers must fully re-read the dictionary.
        /// </summary>
        private void NotifyObserversOfChange()
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the test and the call cannot lead to invoking null.
            var collectionHandler = CollectionChanged;
            if (collectionHandler != null)
                collectionHandler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            var propertyHandler = PropertyChanged;
            if (propertyHandler != null)
            {
                // "Item[]" is the property name bindings use for indexer changes.
                propertyHandler(this, new PropertyChangedEventArgs("Count"));
                propertyHandler(this, new PropertyChangedEventArgs("Item[]"));
                propertyHandler(this, new PropertyChangedEventArgs("Keys"));
                propertyHandler(this, new PropertyChangedEventArgs("Values"));
            }
        }

        /// <summary>
        /// Assigns through the indexer, so an existing key is replaced rather than rejected. The
        /// events fire even when the new value equals the old one.
        /// </summary>
        private void UpdateWithNotification(TKey key, TValue value)
        {
            this._dictionary[key] = value;
            this.NotifyObserversOfChange();
        }
        #endregion

        #region ICollection<T> Members

        /// <summary>
        /// Unlike Add(key, value), this throws on a duplicate key because it goes through the inner
        /// ICollection.
        /// </summary>
        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)this._dictionary).Add(item);
            this.NotifyObserversOfChange();
        }

        public void Clear()
        {
            // Notifies even when the dictionary was already empty.
            this._dictionary.Clear();
            this.NotifyObserversOfChange();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)this._dictionary).CopyTo(array, arrayIndex);
        }

        int ICollection<KeyValuePair<TKey, TValue>>.Count
        {
            get
            {
                return this._dictionary.Count;
            }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get
            {
                return ((ICollection<KeyValuePair<TKey, TValue>>)this._dictionary).IsReadOnly;
            }
        }

        /// <summary>
        /// Add overwrites an existing key instead of throwing, and still notifies.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            this.UpdateWithNotification(key, value);
        }

        #endregion

        #region IDictionary<TKey,TValue> Members

        public ICollection<TKey> Keys
        {
            get { return this._dictionary.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return this._dictionary.Values; }
        }

        public TValue this[TKey key]
        {
            get { return this._dictionary[key]; }
            set { this.UpdateWithNotification(key, value); }
        }

        public bool ContainsKey(TKey key)
        {
            return this._dictionary.ContainsKey(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return this._dictionary.TryGetValue(key, out value);
        }

        /// <summary>
        /// Notifies only when the key was there.
        /// </summary>
        public bool Remove(TKey key)
        {
            var removed = this._dictionary.Remove(key);
            if (removed)
                this.NotifyObserversOfChange();
            return removed;
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)this._dictionary).Contains(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes the pair only when both the key and the value match, with the value compared
            // by the default equality comparer. A key present with a different value is kept and
            // no event is raised.
            var removed = ((ICollection<KeyValuePair<TKey, TValue>>)this._dictionary).Remove(item);
            if (removed)
                this.NotifyObserversOfChange();
            return removed;
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the inner dictionary directly, so changing the dictionary during a foreach
        /// throws InvalidOperationException at the next step.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return this._dictionary.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._dictionary.GetEnumerator();
        }
        #endregion
    }
}
