using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    /// <summary>
    /// Gets application profile data 
    /// </summary>
    public interface IApplicationProfileApi
    {
        /// <summary>
        /// Get Application profile
        /// </summary>
        [Get("/v3/app/profile")]
        Task<ApplicationProfileModel> GetApplicationProfile(CancellationToken cancellationToken);

        /// <summary>
        /// Get Application profile
        /// </summary>
        [Post("/v3/app/profile")]
        Task<ApplicationProfileModel> GetApplicationProfile(FilterOptionsV2 filterOptions, CancellationToken cancellationToken);
    }
}
