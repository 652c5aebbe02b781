using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Delegates
{
    /// <summary>
    /// Event data for a change in the highlight state of collection view items at the given index
    /// paths.
    /// </summary>
    public class CollectionViewItemsStateChangedEventArgs : EventArgs
    {
        public CollectionViewItemsStateChangedEventArgs(NSSet indexPaths, NSCollectionViewItemHighlightState state)
        {
            IndexPathsForPages = indexPaths.ToArray<NSIndexPath>();
            State = state;
        }

        public NSIndexPath[] IndexPathsForPages { get; }

        public NSCollectionViewItemHighlightState State { get; }

        /// <summary>
        /// The shown item of each changed path that has one.
        /// </summary>
        public IDictionary<NSIndexPath, NSCollectionViewItem> Items { get; set; } = new Dictionary<NSIndexPath, NSCollectionViewItem>();

        /// <summary>
        /// The collection view's selection after the change.
        /// </summary>
        public NSSet IndexPathsForSelectedItems { get; set; }
    }
}
