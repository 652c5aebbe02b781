using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public class InstrumentRegistryService : IInstrumentRegistryService
    {
        /// <summary>
        /// Static, so one registry is shared by every instance of the service.
        /// </summary>
        private static InstrumentRegistry _list;
    }
}
