/*
 * Fetches an InstrumentEditionModel either by an id that may be an instrument id or a version id,
 * or strictly by instrument id.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ApiClient;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IEditionService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<InstrumentEditionModel> GetInstrumentEdition(string instrumentIdOrVersionId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<InstrumentEditionModel> GetInstrumentEditionByInstrumentId(string instrumentId);
    }
}
