/*
 * Typed to turn one ContentStripViewModel into an MvxObservableCollection of them, but adds
 * nothing to its MvvmCross base class.
 */
using MvvmCross.Converters;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.Converters
{
    public class SingleStripToCollectionConverter : MvxValueConverter<ContentStripViewModel, MvxObservableCollection<ContentStripViewModel>>
    {
    }
}
