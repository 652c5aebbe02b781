/*
 * Feeds a carousel by copying only the concrete ContentStripViewModel items out of a strip list
 * and keeping that copy in step with the source.
 */
using MvvmCross.ViewModels;
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.ViewModels;
using System.Linq;
using System.Globalization;
using System;

namespace Wellevia.ClientApp.Core.Converters
{
    public class StripToCarouselConverter : MvxValueConverter<MvxObservableCollection<IContentStripViewModel>, MvxObservableCollection<ContentStripViewModel>>
    {
        #region Protected overrides

        protected override MvxObservableCollection<ContentStripViewModel> Convert(MvxObservableCollection<IContentStripViewModel> strips, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source gives a null target, so the view gets no collection at all.
            if(strips == null)
            {
                return null;
            }

            // Strips whose type is not ContentStripViewModel are dropped; a source of three strips
            // where one is another type yields two.
            var collection = new MvxObservableCollection<ContentStripViewModel>(strips.OfType<ContentStripViewModel>());
            // Every change to the source rebuilds the whole copy from the current filtered items.
            strips.CollectionChanged += (s, a) => collection.ReplaceWith(strips.OfType<ContentStripViewModel>());
            return collection;
        }

        #endregion
    }
}
