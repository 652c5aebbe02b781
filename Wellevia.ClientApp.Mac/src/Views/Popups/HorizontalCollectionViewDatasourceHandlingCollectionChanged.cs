/*
 * Serves items from a CollectionViewItems source to an NSCollectionView. It reloads the whole view
 * when the source is replaced or, if the item list raises change notifications, whenever that list
 * changes. Items are counted and picked by enumerating the list, and each one is turned into a
 * view item by the source's own MakeItem.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Data source of a collection view in one row: it shows the items it is given and shows them
    /// again each time their list changes.
    /// </summary>
    public class HorizontalCollectionViewDatasourceHandlingCollectionChanged : NSCollectionViewDataSource
    {
        private readonly NSCollectionView _collectionView;
        private CollectionViewItems _collectionSource;

        public HorizontalCollectionViewDatasourceHandlingCollectionChanged(NSCollectionView collectionView)
        {
            _collectionView = collectionView;
        }

        public CollectionViewItems CollectionSource
        {
            get => _collectionSource;
            set
            {
                // The old list is unsubscribed before switching, so a replaced list no longer
                // triggers reloads or keeps this data source alive.
                if (_collectionSource?.Items is INotifyCollectionChanged previous)
                    previous.CollectionChanged -= OnCollectionChanged;
                _collectionSource = value;
                if (_collectionSource?.Items is INotifyCollectionChanged current)
                    current.CollectionChanged += OnCollectionChanged;
                _collectionView.ReloadData();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _collectionView.ReloadData();
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            // No source, or a source with no list, counts as zero items. Counting walks the whole
            // list each time.
            return _collectionSource?.Items?.Cast<object>().Count() ?? 0;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            var item = _collectionSource.Items.Cast<object>().ElementAt((int)indexPath.Item);
            return _collectionSource.MakeItem(item);
        }
    }
}
