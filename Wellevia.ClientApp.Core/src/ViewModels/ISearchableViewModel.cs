/*
 * Contract for a view model with a search term, a connectivity flag and a command that clears the
 * field.
 */
using MvvmCross.Commands;


namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface ISearchableViewModel 
    {
        bool IHaveInternet { get; }

        string SearchTerm { get; set; }

        IMvxCommand ClearSearchFieldCommand { get; }
    }
}
