using System;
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
        }
    }
}
