using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts.Account;
using Wellevia.Platform.Contracts.Core.Validations;
using Wellevia.Platform.Contracts.Users;

namespace Wellevia.ClientApp.Core.Services
{

	/// <summary>
	/// Has no members.
	/// </summary>
	public class MultiLoginServiceFactory 
	{
	}
}
