/*
 * MvvmCross value converter typed to map a search filter state to a bool.
 */
using MvvmCross.Converters;
using Wellevia.ClientApp.Core.ViewModels.Search;

namespace Wellevia.ClientApp.Core.Converters
{
    public class SearchFiltersStateToBoolConverter : MvxValueConverter<FilterState, bool>
    {

    }
}
