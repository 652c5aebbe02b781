using System;
using System.Collections;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// The items a collection view shows and how the view of one item is made.
    /// </summary>
    public class CollectionViewItems
    {
        public CollectionViewItems(IEnumerable items, Func<object, NSCollectionViewItem> makeItem)
        {
            Items = items;
            MakeItem = makeItem;
        }

        public IEnumerable Items { get; }

        public Func<object, NSCollectionViewItem> MakeItem { get; }
    }
}
