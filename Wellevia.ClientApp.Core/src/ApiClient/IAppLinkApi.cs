/*
 * Refit client with one call that posts remote info to the app-link attribute route and returns an
 * AppLinkModel.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.AppLinks;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
	public interface IAppLinkApi
	{
		[Post("/v3/applink/attribute")]
		Task<AppLinkModel> Attribute([Body] RemoteInfoModel remoteInfoModel);
	}
}
