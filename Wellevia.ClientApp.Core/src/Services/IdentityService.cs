/*
 * Asks the identity API to send sign-in links and password resets and turns its answers into
 * OperationResult values. GetMagicLink retries once after a PlatformInvokeException. ResetPassword
 * turns a client error into a result carrying the server's error code and rethrows anything else.
 */
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Security;
using MvvmCross.Logging;
using Refit;
using System.Threading;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
	public class IdentityService : IIdentityService
	{
		readonly IPlatformInvoke<IIdentityApi> _identityPlatform;
		readonly IMvxLog _log;

		public IdentityService(IPlatformInvoke<IIdentityApi> identityPlatform)
		{
			_identityPlatform = identityPlatform;
		}

		public async Task<OperationResult> GetMagicLink(string email, CancellationToken cancellationToken)
		{
			OperationResult result;
			try
			{
				var response = await _identityPlatform.Invoke2(api => api.GetMagicLink(email, Utils.Constants.BrowserAuth.RedirectUri, cancellationToken));
				// The result is built from the negated boolean response.
				result = new OperationResult(!response);
			}
			catch (PlatformInvokeException platformInvokeException)
			{
				// The retry gets its own time limit from the request timeout and ignores the
				// caller's token, so cancelling the caller does not stop it; a second failure
				// propagates.
				using (var cts = new CancellationTokenSource(Utils.Constants.RequestOptions.CancellationTokenSourceTimespan))
				{
					var response = await _identityPlatform.Invoke2(api => api.GetMagicLink(email, Utils.Constants.BrowserAuth.RedirectUri, cts.Token));
					result = new OperationResult(!response);
				}
			}

			return result;

		}

		public async Task<OperationResult> ResetPassword(string email, CancellationToken cancellationToken)
		{
			OperationResult result;

			try
			{
				var response = await _identityPlatform.Invoke2(api => api.ResetPassword(email, cancellationToken));
				result = new OperationResult(!response);
			}
			catch (PlatformInvokeException platformInvokeException)
			{
				// Only an ApiException inner exception carries an HTTP status and body; any other
				// failure is rethrown unchanged.
				var innerException = platformInvokeException.InnerException as ApiException;

				if (innerException == null)
					throw;

				// Example: a 404 yields a result with the error code from the body, while a 503 is
				// rethrown.
				if ((int)innerException.StatusCode >= 400 && (int)innerException.StatusCode < 500)
				{
					// The error body is read as an ErrorModel, and its ErrorCode is cast to int
					// for the result.
					var resultString = await innerException.GetContentAsAsync<ErrorModel>();
                    result = new OperationResult((int) resultString.ErrorCode);
				}
				else
                    throw ;
			}
			return result;

		}
	}

}
