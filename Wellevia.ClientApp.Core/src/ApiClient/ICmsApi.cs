/*
 * Refit client for the CMS that reads onboarding content and app settings for a given platform and
 * version.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Models.Cms.Release;
using Wellevia.ClientApp.Core.Services.Caching;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{	
    public interface ICmsApi
    {
		/// <summary>
		/// The cache argument works out to 12 × 60 × 60 = 43,200.
		/// </summary>
		[ApiCache(12 * 60 * 60)]
        [Get("/onBoarding")]
        Task<CmsOnboarding> Onboarding();

		/// <summary>
		/// Neither argument is in the route or marked as a body, so Refit sends both as query
		/// parameters.
		/// </summary>
		[Get("/appsettings")]
		Task<CmsSettings> AppSettings(string platform, string version);
    }
}
