/*
 * Turns a PlatformInvokeException into a user dialog chosen by its ResultType and reports whether
 * it handled it. Callers get true for the handled types, and false for a null exception or any
 * other type, so they can fall back to their own handling. Depending on the case, errorStr is
 * either the fallback error text or the dialog title.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class PlatformInvokeExceptionExtensions
	{
		internal const string OutputModelErrorsKey = "OutputModelErrors";

		/// <summary>
		/// Shows apropriate dialog for <see cref="Wellevia.ClientApp.Core.Exceptions.PlatformInvokeException"/>.
		/// </summary>
		public static async Task<bool> ShowDialogAsync(
			this PlatformInvokeException ex,
			IDialogService dialogService,
			string errorStr = null!)
		{
			if(ex == null)
			{
				return false;
			}

			switch (ex!.ResultType)
			{
				case ResultType.Unauthorized:
					// Unauthorized, Conflict and ModelInvalid all fall back to ShowError with
					// errorStr when the exception carries no message.
					if (string.IsNullOrEmpty(ex.Message))
					{
						await dialogService.ShowError(errorStr);
					}
					else
					{
						// The title is errorStr; the server message is not shown here.
						// Proceeding to the login starts the app over, which shows the first screen.
						if (await dialogService.ShowAsync(AppResource.AccountRequired, errorStr!, AppResource.Login, AppResource.Cancel) == true)
						{
							// ResetStart clears the started state so that the following Start runs
							// the app start sequence again.
							var appStart = Mvx.IoCProvider.Resolve<IMvxAppStart>();
							appStart.ResetStart();
							appStart.Start();
						}
					}

					return true;

				case ResultType.Conflict:
					if (string.IsNullOrEmpty(ex.Message))
					{
						await dialogService.ShowError(errorStr);
					}
					else
					{
						// The server message becomes the body under a warning title.
						await dialogService.ShowAsync(ex.Message, AppResource.Warning, AppResource.Ok);
					}

					return true;

				case ResultType.ModelInvalid:
					if (string.IsNullOrEmpty(ex.Message))
					{
						await dialogService.ShowError(errorStr);
					}
					else
					{
						// Here errorStr is the title and the server message is the body.
						await dialogService.ShowAsync(ex.Message, errorStr!, AppResource.Ok);
					}

					return true;
                case ResultType.TooManyRequests:
                    // A fixed busy text is shown, and ex.Message is not used.
                    await dialogService.ShowAsync(AppResource.BusyScoreMessage, AppResource.BusyScoreTitle, AppResource.Ok);
                    return true;

				case ResultType.Superseded:
					// The server message is shown in upper case under the error title.
					await dialogService.ShowAsync(ex.Message.ToUpperInvariant(), AppResource.Error, AppResource.Ok);

					return true;
				case ResultType.Error:
					var genericErrorMessage = AppResource.SomethingWentWrong;
					// The inner exception only picks the text, and any other inner exception, or
					// none, keeps the generic message.
					if (ex.InnerException is GeoblockingRequestException geoblockingRequestException)
					{
						genericErrorMessage = AppResource.BlockedContent;
					}

					if (ex.InnerException is ExtensionsNotAvailableException)
					{
						genericErrorMessage = AppResource.ServerRequestHasFailed;
					}

					await dialogService.ShowAsync(genericErrorMessage, AppResource.Error, AppResource.Ok);

					return true;

			}

			return false;
		}
	}
}
