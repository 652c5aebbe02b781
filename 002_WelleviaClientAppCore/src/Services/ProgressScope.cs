using System;
using System.Threading;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Hides the spinner once, when disposed.
    /// </summary>
    public class ProgressScope : IDisposable
    {
        private IDialogService _dialogService;

        public ProgressScope(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _dialogService, null)?.HideSpinner();
        }
    }
}
