using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
{
    /// <summary>
    /// Cache of the app's gallery entries; Remove drops what it holds for one item.
    /// </summary>
    public interface IAppGalleryCacheService
    {
        Task Remove(string itemId);
    }
}
