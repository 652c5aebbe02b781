/*
 * Copies the given icons into a new collection of the requested type and, when both a collection
 * view and a width constraint were supplied, resizes the constraint so each icon gets a square
 * slot as wide as the view is high.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Mac.Converters
{
    /// <summary>
    /// Turns a list of instrument icons into the collection the icon view shows, and makes the
    /// view as wide as its square icons need.
    /// </summary>
    public class ListImageToElementCollectionConverter<TCollection> : MvxValueConverter<IList<InstrumentationModel>, TCollection>
        where TCollection : ICollection<InstrumentationModel>, new()
    {
        private readonly NSCollectionView _collectionView;
        private readonly NSLayoutConstraint _widthConstraint;

        public ListImageToElementCollectionConverter(NSCollectionView collectionView, NSLayoutConstraint widthConstraint)
        {
            _collectionView = collectionView;
            _widthConstraint = widthConstraint;
        }

        protected override TCollection Convert(IList<InstrumentationModel> value, Type targetType, object parameter, CultureInfo culture)
        {
            var collection = new TCollection();
            // A null list is treated as no icons, giving an empty collection and a width of 0.
            foreach (var icon in value ?? new List<InstrumentationModel>())
                collection.Add(icon);
            // For example, 3 icons in a view 40 high give a width of 120.
            if (_widthConstraint != null && _collectionView != null)
                _widthConstraint.Constant = collection.Count * _collectionView.Frame.Height;
            return collection;
        }
    }
}
