using System;
using AppKit;
using Foundation;
using Serilog;

namespace Wellevia.ClientApp.Mac.Delegates
{
    public class SelectableCollectionViewDelegate : NSCollectionViewDelegate
    {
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

            // The flag is true only for the None highlight state, so any other state is reported
            // as false.
            ItemsStateChanged?.Invoke(this,
                new CollectionViewItemsStateChangedEventArgs(highlightState == NSCollectionViewItemHighlightState.None, indexPaths));
        }
    }

    public partial class DynamicCollectionViewItemSizeDelegate : NSCollectionViewDelegateFlowLayout
    {
        /// <summary>
        /// Stores the sizing callback that the flow layout calls for each item.
        /// </summary>
        public DynamicCollectionViewItemSizeDelegate(Func<NSCollectionView, NSCollectionViewLayout, NSIndexPath, CoreGraphics.CGSize> getItemSize)
        {
            this.GetItemSizeResult = getItemSize;
        }
    }
}
