using IdentityModel.Client;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Models.Search;
using Wellevia.Shared;
using Polly;
using System.Net.Http;
using Refit;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Handles Search Api calls
    /// </summary>
    public class SearchPlatformService : PlatformInvoke<ISearchApi>, ISearchPlatformService
    {

    }
}
