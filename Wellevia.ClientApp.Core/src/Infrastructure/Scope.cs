/*
 * Collects objects and, on Dispose, disposes each one that implements IDisposable in the order it
 * was added, then drops the list. The second and later Dispose calls do nothing.
 */
using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.Infrastructure {

    public class Scope : IIoCScope {

        private bool _disposed = false;

        public void Dispose() {
            this.Dispose(true);
        }

        /// <summary>
        /// The list is created on the first Add. An object added twice is disposed twice. Items
        /// added after disposal go into a new list that is never disposed.
        /// </summary>
        public void Add(object item) {
            (this._items ?? (this._items = new List<object>())).Add(item);
        }

        private List<object> _items;

        private void Dispose(bool disposing) {
            // The early return makes a repeated Dispose a no-op.
            if (this._disposed || !disposing)
            {
                return;
            }
            if (this._items != null)
            {
                foreach (var item in this._items)
                {
                    (item as IDisposable)?.Dispose();
                }
                this._items.Clear();
                this._items = null;
            }
            this._disposed = true;
        }
    }
}
