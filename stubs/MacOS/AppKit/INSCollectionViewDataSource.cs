// Stand-in for AppKit (macOS host, not available here): the collection view data source protocol (its two required members).
using System;
using Foundation;

namespace AppKit
{
    public interface INSCollectionViewDataSource
    {
        nint GetNumberofItems(NSCollectionView collectionView, nint section);
        NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath);
    }
}
