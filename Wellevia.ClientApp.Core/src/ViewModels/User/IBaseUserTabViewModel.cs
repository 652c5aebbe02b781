/*
 * Contract for a user tab view model whose LoadData returns void, so callers cannot await it.
 */
namespace Wellevia.ClientApp.Core.ViewModels.User
{
    public interface IBaseUserTabViewModel
    {
        void LoadData();
    }
}
