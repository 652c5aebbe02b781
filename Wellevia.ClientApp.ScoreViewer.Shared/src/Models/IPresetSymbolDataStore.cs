/*
 * Extends the generic data store for preset symbol items with one asynchronous lookup that returns
 * the first featured item.
 */
#pragma warning disable CA1812
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public interface IPresetSymbolDataStore : IDataStore<PresetSymbolStoreItem>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<PresetSymbolStoreItem> GetFirstFeaturedItemAsync();
    }
}
