/*
 * Two collection-view delegates. The first turns an NSCollectionView's selection and
 * highlight-state callbacks into .NET events, and adds the view's current selection and whatever
 * items it can resolve. The second leaves each item's size to a callback given at construction.
 * Neither keeps state beyond its subscribers or that callback.
 */
using System;
using AppKit;
using Foundation;
using Serilog;

namespace Wellevia.ClientApp.Mac.Delegates
{
    public class SelectableCollectionViewDelegate : NSCollectionViewDelegate
    {
        /// <summary>
        /// Handlers receive the changed index paths, the new highlight state, the view's selection
        /// and the resolved items together in one argument object.
        /// </summary>
        public event EventHandler<CollectionViewItemsStateChangedEventArgs> ItemsStateChanged;
        public event EventHandler<NSSet> ItemsSelectedEvent;

        
        public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            
            Log.Verbose("Some items got selected with an item count: {ItemsCount}", indexPaths.Count);

            // Raised with the raw index-path set; a null check skips the call when nobody has
            // subscribed.
            ItemsSelectedEvent?.Invoke(this, indexPaths);
        }

        
        public override void ItemsChanged(NSCollectionView collectionView, NSSet indexPaths, NSCollectionViewItemHighlightState highlightState)
        {
            Log.Verbose("Some items got changed with highlight state {State} for an item count: {ItemsCount}", highlightState.ToString(), indexPaths.Count);

            // The selection is read when the change arrives, so handlers see it as it stands at
            // that moment.
            var args = new CollectionViewItemsStateChangedEventArgs(indexPaths, highlightState)
            {
                IndexPathsForSelectedItems = collectionView.SelectionIndexPaths
            };
            foreach (var indexPath in args.IndexPathsForPages)
            {
                var item = collectionView.GetItem(indexPath);
                // A null item is left out, so Items can hold fewer entries than the index paths it
                // was built from.
                if (item != null)
                    args.Items[indexPath] = item;
            }
            ItemsStateChanged?.Invoke(this, args);
        }
    }

    public partial class DynamicCollectionViewItemSizeDelegate : NSCollectionViewDelegateFlowLayout
    {
        /// <summary>
        /// This is invoked for each item the flow layout sizes, and nothing here caches the
        /// results.
        /// </summary>
        private Func<NSCollectionView, NSCollectionViewLayout, NSIndexPath, CoreGraphics.CGSize> GetItemSizeResult { get; }

        /// <summary>
        /// Stores the sizing callback that the flow layout calls for each item.
        /// </summary>
        public DynamicCollectionViewItemSizeDelegate(Func<NSCollectionView, NSCollectionViewLayout, NSIndexPath, CoreGraphics.CGSize> getItemSize)
        {
            this.GetItemSizeResult = getItemSize;
        }

        /// <summary>
        /// The flow layout asks each item's size from the callback.
        /// </summary>
        public override CoreGraphics.CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath)
            => GetItemSizeResult(collectionView, collectionViewLayout, indexPath);
    }
}
