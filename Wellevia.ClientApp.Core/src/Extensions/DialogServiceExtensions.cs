using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Services;

namespace Wellevia.ClientApp.Core.Extensions
{
	/// <summary>
	/// Dialog helpers built on the dialog service's own members.
	/// </summary>
	public static class DialogServiceExtensions
	{
		/// <summary>
		/// Shows the spinner and hands back a handle that hides it again when disposed.
		/// </summary>
		public static async Task<IDisposable> ShowLoadingIndicator(this IDialogService dialogService)
		{
			await dialogService.ShowSpinner();
			return Disposable.Create(() => dialogService.HideSpinner());
		}
	}
}
