/*
 * Passes instrument edition lookups to the edition API through the platform invoker, one lookup by
 * version id and one by instrument id.
 */
using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using MvvmCross.Logging;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
	public class EditionService : IEditionService
	{
		readonly IMvxLog _logger;
		readonly IPlatformInvoke<IEditionApi> _editionApi;

		public EditionService(IPlatformInvoke<IEditionApi> editionApi)
		{
			_editionApi = editionApi;
		}

		/// <summary>
		/// The version endpoint resolves an instrument id as well as a version id.
		/// </summary>
		public Task<InstrumentEditionModel> GetInstrumentEdition(string instrumentIdOrVersionId)
		{
			// The invoker's task is returned without awaiting, so its failures reach the caller
			// unchanged.
			return _editionApi.Invoke(api => api.GetEditionByInstrumentVersion(instrumentIdOrVersionId));
		}

		public Task<InstrumentEditionModel> GetInstrumentEditionByInstrumentId(string instrumentId)
		{
			return _editionApi.Invoke(api => api.GetEditionByInstrument(instrumentId));
		}
	}
}
