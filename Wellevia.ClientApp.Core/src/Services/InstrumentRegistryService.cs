using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.Services
{
    public class InstrumentRegistryService : IInstrumentRegistryService
    {
        /// <summary>
        /// Static, so one registry is shared by every instance of the service.
        /// </summary>
        private static InstrumentRegistry _registry;

        /// <summary>
        /// The registry is filled once from the server's instrument list, in the server's order;
        /// entries whose id is not a number are left out.
        /// </summary>
        public IList<InstrumentRecord> List()
        {
            if (_registry != null)
                return _registry;

            var searchApi = Mvx.IoCProvider.Resolve<IPlatformInvoke<ISearchApi>>();
            var result = Task.Run(() => searchApi.Invoke(api => api.GetAllFilterInstruments(default(CancellationToken)))).GetAwaiter().GetResult();

            var registry = new InstrumentRegistry();
            var order = 0;
            foreach (var item in result?.Items ?? Enumerable.Empty<FilterInstrumentItem>())
            {
                if (int.TryParse(item.Id, out var uic))
                    registry.Add(item.DisplayText, uic, order++);
            }

            // An empty answer is not kept, so the next call asks the server again.
            if (registry.Count > 0)
                _registry = registry;
            return registry;
        }
    }
}
