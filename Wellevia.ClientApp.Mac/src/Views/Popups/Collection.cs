using System;
using System.Collections.Generic;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;
using MvvmCross.Platforms.Mac.Binding.Views;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Turns a list into the items of a collection view: each item shown in a view of its own,
    /// held by a collection view item.
    /// </summary>
    public class Collection<TItem, TView, TCollectionViewItem> : MvxValueConverter<IEnumerable<TItem>, CollectionViewItems>
        where TView : MvxView, new()
        where TCollectionViewItem : NSCollectionViewItem, new()
    {
        protected override CollectionViewItems Convert(IEnumerable<TItem> value, Type targetType, object parameter, CultureInfo culture)
        {
            return new CollectionViewItems(value, item => new TCollectionViewItem { View = new TView { DataContext = item } });
        }
    }
}
