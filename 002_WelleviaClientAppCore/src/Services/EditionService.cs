using Wellevia.Platform.Contracts.Music;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Infrastructure.Logging;

namespace Wellevia.ClientApp.Core.Services
{
	/// <summary>
	/// Looks up instrument editions through the platform edition API.
	/// </summary>
	public class EditionService : IEditionService
	{
		readonly IMvxLog _logger;
		readonly IPlatformInvoke<IEditionApi> _editionApi;

		public EditionService(IPlatformInvoke<IEditionApi> editionApi)
		{
			_editionApi = editionApi;
		}
	}
}
