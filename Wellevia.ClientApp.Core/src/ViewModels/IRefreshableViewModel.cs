/*
 * Contract for a view model whose content can be reloaded asynchronously.
 */
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public interface IRefreshableViewModel
    {
        Task DoRefresh();
    }
}
