using System;
using System.Threading.Tasks;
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
			// Returns false when nothing was shown, so the caller can handle the error itself.
			if(ex == null)
			{
				return false;
			}

			switch (ex!.ResultType)
			{
				case ResultType.Unauthorized:
					if (string.IsNullOrEmpty(ex.Message))
					{
						await dialogService.ShowErrorAsync(errorStr);
					}
					else
					{
						// The title is errorStr; the server message is not shown here.
						await dialogService.ShowAcceptAsync(errorStr!, 
							UtilsStrings.UnauthorizedOperationDescription, 
							UtilsStrings.ProceedToLogin, 
							async t => { await NavigationService.NavigateToRootAsync(); },
							UtilsStrings.Exit,
							t =>
							{
								dialogService.CloseDialog();
								return Task.CompletedTask;
							});
					}

					return true;

				case ResultType.Conflict:
					if (string.IsNullOrEmpty(ex.Message))
					{
						await dialogService.ShowErrorAsync(errorStr);
					}
					else
					{
						await dialogService.ShowAcceptAsync(UtilsStrings.Warning_Upper, ex.Message);
					}

					return true;

				case ResultType.ModelInvalid:
					if (string.IsNullOrEmpty(ex.Message))
					{
						await dialogService.ShowErrorAsync(errorStr);
					}
					else
					{
						await dialogService.ShowAcceptAsync(errorStr!, ex.Message);
					}

					return true;
                case ResultType.TooManyRequests:
                    await dialogService.ShowDeviceLimitExceeded();
                    return true;

				case ResultType.Superseded:
					// Uses the message directly, so a null message throws here.
					await dialogService.ShowAcceptAsync(UtilsStrings.Error_Upper, ex.Message.ToUpperInvariant());

					return true;
				case ResultType.Error:
					var genericErrorMessage = AppStrings.GenericErrorOccurred_Upper;
					// If both inner-exception checks could match, the later one wins.
					if (ex.InnerException is GeoblockingRequestException geoblockingRequestException)
					{
						genericErrorMessage = AppStrings.OutsideApplicationAreaError_Ucase;
					}

					if (ex.InnerException is ExtensionsNotAvailableException)
					{
						genericErrorMessage = AppStrings.RejectedByServer_Upper;
					}

					await dialogService.ShowErrorAsync(AppStrings.Error_Upper, genericErrorMessage);

					return true;

			}

			// Any other result type shows nothing and returns false.
			return false;
		}
	}
}
