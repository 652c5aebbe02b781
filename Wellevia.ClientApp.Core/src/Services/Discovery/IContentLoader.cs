/*
 * Loads content into a discovery view, or fills it blank, and can be reset.
 */
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.Discovery
{
    public interface IContentLoader
    {
        Task Load(IDiscoveryView discoveryView);
        void UseBlank(IDiscoveryView discoveryView);
        void Reset();
    }
}
