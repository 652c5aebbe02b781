/*
 * Declares an empty class with no members, fields or methods.
 */
using Wellevia.ClientApp.Core.ApiClient;

namespace Wellevia.ClientApp.Core.Services
{

	public class MultiLoginServiceFactory 
	{
	}
}
