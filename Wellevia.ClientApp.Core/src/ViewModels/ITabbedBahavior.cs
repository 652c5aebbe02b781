/*
 * Contract for a view model that reports a tab type.
 */
using Wellevia.ClientApp.Core.Navigation;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface ITabbedBahavior
    {
        TabType Type { get; }
    }
}
